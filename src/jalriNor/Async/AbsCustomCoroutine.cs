/*
 * Base for objects that a CoroutineTask expands inline when its coroutine yields them.
 */
using System.Collections;

namespace jalriNor.Async
{
    public abstract class AbsCustomCoroutine
    {
        public abstract IEnumerator CoroutineMethod();
    }
}
