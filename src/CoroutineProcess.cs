/*
 * Wraps an enumerator as a loading step of weight 1 that passes on each yielded value. It reports
 * progress 0 until the enumerator is exhausted and 1 after that; a null enumerator finishes at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineProcess : IProcess
{

    IEnumerator iEnumerator;
    public CoroutineProcess(IEnumerator iEnumerator)
    {
        this.iEnumerator = iEnumerator;
    }

    bool isFinished = false;

    public IEnumerator Excec()
    {
        isFinished = false;

        if( iEnumerator != null )
        {
            while( iEnumerator.MoveNext() )
            {
                yield return iEnumerator.Current;
            }
        }

        isFinished =  true;

        yield return null;
    }

    public float GetProgress()
    {
        return isFinished ? 1 : 0;
    }

    public int GetWeight()
    {
        return 1;
    }
}
