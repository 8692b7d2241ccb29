// Stand-in for Unity's jvalue (a JNI call argument): only the object reference the game passes.
using System;

namespace UnityEngine
{
    public struct jvalue
    {
        public IntPtr l;
    }
}
