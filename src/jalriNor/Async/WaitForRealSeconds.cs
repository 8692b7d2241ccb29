/*
 * Yielded inside a CoroutineTask coroutine, this waits until RealTime.time passes its start value
 * plus time, yielding null each step. A time of zero or less ends without yielding.
 */
using System.Collections;
using UnityEngine;

namespace jalriNor.Async
{
    public class WaitForRealSeconds : AbsCustomCoroutine
    {
        private float time;
        public WaitForRealSeconds(float time)
        {
            this.time = time;
        }

        public override IEnumerator CoroutineMethod()
        {
            float start = RealTime.time;
            while (RealTime.time < start + time)
            {
                yield return null;
            }

        }
    }
}
