// Stand-in for Unity's AndroidJavaClass: static members of the phone's Java classes, served by the C# stand-ins in stubs/Phone.
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                throw new System.Exception("java.lang.NoSuchFieldError: " + fieldName);
            return Wrap<T>(field.GetValue(null));
        }
    }
}
