// Stand-in for Unity's UnityEngine.Coroutine: the state of one running coroutine.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool finished;
        internal int readyFrame;
        internal float resumeTime;
        internal bool endOfFrame;
        internal bool fixedUpdate;
        internal Coroutine waitFor;
        internal object waitOp;

        internal Coroutine() { }
    }
}
