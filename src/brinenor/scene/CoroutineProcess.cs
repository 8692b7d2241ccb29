/*
 * Wraps an IEnumerator as a loading step of weight 1 whose progress reads 0 until the wrapped
 * enumerator is exhausted and 1 after that.
 */
using UnityEngine;
using System.Collections;

namespace brinenor.scene
{
    public class CoroutineProcess : IProcess
    {
        private IEnumerator iEnumerator;

        //used for packaging iEnumerator to complete
        private bool isFinished;

        public CoroutineProcess(IEnumerator iEnumerator)
        {
            this.iEnumerator = iEnumerator;
        }

        public IEnumerator Excec()
        {
            isFinished = false;

            if (iEnumerator != null)
            {
                // Stepping the inner enumerator by hand and re-yielding Current passes its yield
                // instructions on to whatever runs this step; a null enumerator finishes at once.
                while (iEnumerator.MoveNext())
                {
                    yield return iEnumerator.Current;
                }
            }

            isFinished = true;
            yield return null;
        }

        public float GetProgress()
        {
            return isFinished ? 1f : 0f;
        }

        public int GetWeight()
        {
            return 1;
        }
    }


}
