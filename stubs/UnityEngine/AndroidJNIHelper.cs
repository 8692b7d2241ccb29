// Stand-in for Unity's AndroidJNIHelper: method ids and argument arrays for AndroidJNI over the stand-ins in stubs/Phone.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            Type type = Type.GetTypeFromHandle(RuntimeTypeHandle.FromIntPtr(javaClass));
            var method = type.GetMethods().FirstOrDefault(m => m.Name == methodName);
            return method == null ? IntPtr.Zero : method.MethodHandle.Value;
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return args.Select(a => new jvalue { l = ((AndroidJavaObject)a).GetRawObject() }).ToArray();
        }
    }
}
