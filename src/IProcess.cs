/*
 * Contract for a unit of work driven by iterating Excec, with progress polled through GetProgress.
 */
using System.Collections;

public interface IProcess
{
    IEnumerator Excec();

    float GetProgress();

    /// <summary>
    /// 进度的权重值
    /// </summary>
    int GetWeight();
}
