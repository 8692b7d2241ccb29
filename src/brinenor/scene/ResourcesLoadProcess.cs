/*
 * Loads a Resources asset asynchronously as a weighted loading step and hands the asset, together
 * with a stored position, to a callback; by default the callback instantiates the asset as a
 * GameObject at that position.
 */
using System;
using UnityEngine;
using System.Collections;

namespace brinenor.scene
{
    public class ResourcesLoadProcess : IProcess
    {
        /// <summary>
        /// Object必须有Position属性，可以放在Instantiate(o)之后
        /// </summary>
        /// <param name="o"></param>
        public delegate void FinishedLoad(UnityEngine.Object o, Vector3 position);

        private string prefabPath;
        private Vector3 position;

        private int weight;

        private ResourceRequest req;
        private bool isFinished;

        private FinishedLoad onFinishedLoad;

        public ResourcesLoadProcess(int weight, string prefabPath, Vector3 position, FinishedLoad onFinishedLoad = null)
        {
            this.prefabPath = prefabPath;
            this.position = position;
            this.weight = weight;

            if (onFinishedLoad == null)
            {
                // The default callback casts the instantiated object to GameObject before setting
                // its position, so it suits prefab paths.
                this.onFinishedLoad = delegate(UnityEngine.Object o, Vector3 pos)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(o) as GameObject;
                    obj.transform.position = pos;
                };
            }
            else
            {
                this.onFinishedLoad = onFinishedLoad;
            }
        }

        public IEnumerator Excec()
        {
            isFinished = false;
            req = Resources.LoadAsync(prefabPath);
            while (!req.isDone)
                yield return null;

            if (onFinishedLoad != null)
            {
                onFinishedLoad(req.asset, position);
            }
            else
            {
                Debug.Log("onFinished null + " + prefabPath);
            }

            isFinished = true;
            yield return null;
        }

        public float GetProgress()
        {
            // Loading fills 70% and running the callback the last 30%: a request at 0.5 reports
            // 0.35 and a finished step 1.0; before Excec starts there is no request, so it reports
            // 0.
            if (req != null)
                return req.progress * 0.7f + (isFinished ? 0.3f : 0);
            return 0;
        }

        public int GetWeight()
        {
            // Set per instance, so a heavy prefab can take a larger share of BaseLoadingHelper's
            // total than a weight-1 step.
            return weight;
        }
    }
}
