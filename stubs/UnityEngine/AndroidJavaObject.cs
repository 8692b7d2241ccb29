// Stand-in for Unity's AndroidJavaObject: calls go by name to the plain C# stand-ins of the phone's Java classes (stubs/Phone).
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object obj;
        internal Type type;
        private GCHandle handle;

        internal AndroidJavaObject(Type type, object obj)
        {
            this.type = type;
            this.obj = obj;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            // java.lang.String is made from the string it is given.
            obj = type == typeof(string) ? args[0] : Activator.CreateInstance(type, Unwrap(args));
        }

        internal static Type FindClass(string className)
        {
            switch (className)
            {
                case "com.unity3d.player.UnityPlayer": return typeof(Phone.UnityPlayer);
                case "com.flurry.android.FlurryAgent": return typeof(Phone.FlurrySdk);
                case "java.util.HashMap": return typeof(Phone.HashMap);
                case "java.lang.String": return typeof(string);
            }
            // Unknown classes throw a plain Exception here, and a failing method rethrows its own
            // exception, where Unity raises an AndroidJavaException.
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        internal static object[] Unwrap(object[] args)
        {
            return args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).obj : a).ToArray();
        }

        internal object Invoke(string methodName, object[] args)
        {
            object[] values = Unwrap(args);
            MethodInfo[] methods = type.GetMethods().Where(m => m.Name == methodName && m.GetParameters().Length == values.Length).ToArray();
            MethodInfo method = methods.Length == 1 ? methods[0]
                : type.GetMethod(methodName, values.Select(v => v == null ? typeof(object) : v.GetType()).ToArray());
            if (method == null)
                throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            try
            {
                return method.Invoke(method.IsStatic ? null : obj, values);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        internal static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public IntPtr GetRawObject()
        {
            if (!handle.IsAllocated)
                handle = GCHandle.Alloc(obj);
            return GCHandle.ToIntPtr(handle);
        }

        public IntPtr GetRawClass()
        {
            return type.TypeHandle.Value;
        }

        /// <summary>
        /// Dispose only frees the handle made by GetRawObject, while Unity's releases its reference
        /// to the Java object.
        /// </summary>
        public void Dispose()
        {
            if (handle.IsAllocated)
                handle.Free();
        }
    }
}
