// Stand-in for Unity's AndroidJNI: raw calls on objects of the stand-ins in stubs/Phone.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            MethodBase method = MethodBase.GetMethodFromHandle(RuntimeMethodHandle.FromIntPtr(methodID));
            object[] values = args.Select(a => a.l == IntPtr.Zero ? null : GCHandle.FromIntPtr(a.l).Target).ToArray();
            object result = method.Invoke(GCHandle.FromIntPtr(obj).Target, values);
            // Like a JNI local reference, the result stays alive until the process lets it go.
            return result == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(result));
        }
    }
}
