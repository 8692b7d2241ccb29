/*
 * Same contract as the global IProcess, placed in brinenor.scene: an iterator step reporting
 * progress.
 */
using System.Collections;

namespace brinenor.scene
{
    public interface IProcess
    {
        IEnumerator Excec();

        float GetProgress();

        /// <summary>
        /// 进度的权重值
        /// </summary>
        int GetWeight();
    }
}
