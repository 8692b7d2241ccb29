/*
 * Runs a queue of loading steps in order and reports one weighted progress value for them all.
 * Steps are added as plain callbacks, coroutines or IProcess objects. PreLoad drives each step's
 * Excec enumerator and forwards its yields, so a caller can run the whole queue as one coroutine.
 * The queue is not emptied after a run, so ClearProcess is needed before reuse, and
 * IsLoadingFinished becomes true only through OnFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

using jalriNor.Unity;


namespace brinenor.scene
{
    public abstract class BaseLoadingHelper<T> : GlobalSingleton<T> where T : SingletonScript<T>
    {
        public class DelegateProcess : IProcess
        {
            private EventDelegate.Callback callback;

            private bool isFinished;

            public DelegateProcess(EventDelegate.Callback callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// The callback runs synchronously on the first step, so progress already reads 1 when
            /// the loader samples it after that step.
            /// </summary>
            public IEnumerator Excec()
            {
                isFinished = false;
                callback();
                isFinished = true;
                yield return null;
            }

            public float GetProgress()
            {
                return (isFinished ? 1f : 0f);
            }

            public int GetWeight()
            {
                return 1;
            }
        }
        private int total;

        private int loadedNum;

        private float progress;

        private List<IProcess> processes = new List<IProcess>();

        private bool isLoadingFinished;

        public float Progress
        {
            get { return progress; }
        }

        public bool IsLoadingFinished
        {
            get { return isLoadingFinished; }
        }

        public void AddProcess(EventDelegate.Callback callback)
        {
            processes.Add(new DelegateProcess(callback));
        }

        public void AddProcess(IProcess process)
        {
            processes.Add(process);
        }

        public void AddProcess(IEnumerator callBack)
        {
            processes.Add(new CoroutineProcess(callBack));
        }

        public void ClearProcess()
        {
            processes.Clear();
        }

        //final call
        public virtual void OnFinished()
        {
            isLoadingFinished = true;
        }

        public virtual IEnumerator PreLoad()
        {
            return ProcessC();
        }

        private IEnumerator ProcessC()
        {
            isLoadingFinished = false;
            // Resets a scale that Pause may have left at 0, so loading and the next scene run at
            // normal speed.
            Time.timeScale = 1f; // 正常加载 下一个场景用

            int totWeight = 0;
            for (int i = 0; i < processes.Count; i++)
            {
                totWeight += processes[i].GetWeight();
            }
            progress = 0;
            total = totWeight;
            loadedNum = 0;

            for (int i = 0; i < processes.Count; i++)
            {
                IProcess adapter = processes[i];
                IEnumerator del = adapter.Excec();
                if (del != null)
                {
                    while (del.MoveNext())
                    {
                        // Finished steps count in full and the current one by its fraction: with
                        // weights 1 and 3, the second step at progress 0.5 gives (1 + 1.5) / 4 =
                        // 0.625.
                        progress = Mathf.Min(1f, (loadedNum * 1f + adapter.GetWeight() * adapter.GetProgress()) / total);
                        yield return del.Current;
                    }
                    IncreaseProgress(adapter.GetWeight());
                }
            }
        }

        public void IncreaseProgress(int inc)
        {
            loadedNum += inc;
            // Called after each step with that step's weight; the result is capped at 1, so extra
            // increments cannot push progress past full.
            progress = Mathf.Min(1f, loadedNum * 1f / total);
        }
    }

}
