/*
 * Runs a list of loading steps in order inside one coroutine and moves a slider according to each
 * step's weight. Steps are added as callbacks, as enumerators or as IProcess objects, and each is
 * wrapped so it reports a weight and a progress value. BeginProgress starts the run, and
 * OnBeginProcess fires once the total weight is known. When every step and a short padding phase
 * have finished, the slider is hidden and OnFinishedProcess sets the finished flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseLoadingManager<T> : SingletonMonoBehaviour<T> where T : class
{
    protected int total;
    protected int loadedNum;
    public UISlider slider;
    public UILabel lbLoading;
    public UILabel lbTips;

    protected bool isLoadingFinished;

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

    protected abstract void OnBeginProcess();

    protected void BeginProgress()
    {
        StartCoroutine(ProcessC());
    }

    /// <summary>
    /// Extra progress units added after the real steps. Each unit fills in 0.04 seconds, so the
    /// default of 20 holds the bar for about 0.8 seconds.
    /// </summary>
    protected int fakeLoadNum = 20;

    IEnumerator ProcessC()
    {

        // WaitForSeconds in the padding phase runs on scaled time, so a time scale of zero would
        // stall it.
        Time.timeScale = 1;

        int totWeight = 0;
        for (int i = 0; i < processes.Count; ++i)
            totWeight += processes[i].GetWeight();

        // Weights are summed only once, here. With three weight-1 steps the total is 3 + 20 = 23,
        // and after those steps the bar stands at 3/23, about 0.13.
        total = totWeight + fakeLoadNum;
        loadedNum = 0;

        OnBeginProcess();

        for (int i = 0; i < processes.Count; i++)
        {
            IProcess adapter = processes[i];
            IEnumerator del = adapter.Excec();
            if (del != null)
            {
                while (del.MoveNext())
                {
                    // Shows the finished weight plus the running step's partial share of its own
                    // weight. Min keeps the value at 1 or below.
                    slider.value = Mathf.Min(1, (loadedNum * 1f + adapter.GetWeight() * adapter.GetProgress()) / total);
                    yield return del.Current;
                }

                IncreaseProgress(adapter.GetWeight());
            }
        }

        for (int i = 0; i < fakeLoadNum; i++)
        {
            IncreaseProgress(1);
            yield return new WaitForSeconds(0.04f);
        }

        slider.gameObject.SetActiveRecursively(false);

        OnFinishedProcess();
    }

    protected virtual void OnFinishedProcess()
    {
        isLoadingFinished = true;
    }

    private List<IProcess> processes = new List<IProcess>();

    public void IncreaseProgress(int inc)
    {
        loadedNum += inc;
        slider.value = Mathf.Min(1, loadedNum * 1f / total);
    }

    public class DelegateProcess : IProcess
    {
        EventDelegate.Callback callback;

        bool isFinished = false;

        public DelegateProcess(EventDelegate.Callback callback)
        {
            this.callback = callback;
        }

        public IEnumerator Excec()
        {
            isFinished = false;
            callback();
            isFinished = true;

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

}
