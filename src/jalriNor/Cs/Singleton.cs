/*
 * Gives each derived type one instance, created lazily through Activator.CreateInstance on first
 * access to Instance. The type therefore needs a public parameterless constructor.
 */
using System;

namespace jalriNor.Cs
{
    public class Singleton<TInstance> where TInstance : Singleton<TInstance>
    {
        private static TInstance sInstance;
        public static TInstance Instance
        {
            get
            {
                if (Singleton<TInstance>.sInstance == null)
                {
                    Singleton<TInstance>.sInstance =Activator.CreateInstance(typeof(TInstance)) as TInstance;
                }
                return Singleton<TInstance>.sInstance;
            }
        }
    }
}
