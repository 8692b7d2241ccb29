/*
 * A loading step that reads an asset asynchronously from a Resources path and waits one frame at a
 * time until the request is done. It then passes the asset and a stored position to a callback.
 */
using UnityEngine;
using System.Collections;

public class ResourcesLoadProcess : IProcess
{

    public delegate void FinishedLoad(Object o, Vector3 position);

    static FinishedLoad mc = null;

    string prefabPath;
    Vector3 position;
    FinishedLoad onFinishedLoad;
    int weight;

    ResourceRequest req;
    bool isFinished = false;

    public ResourcesLoadProcess(int weight, string prefabPath, Vector3 position, FinishedLoad onFinishedLoad = null)
    {
        this.prefabPath = prefabPath;
        this.position = position;

        this.weight = weight;

        if (onFinishedLoad == null)
        {
            // With no callback given, the asset is instantiated as a GameObject at the stored
            // position.
            this.onFinishedLoad = (Object o, Vector3 pos) =>
                {
                    GameObject obj = Object.Instantiate(o) as GameObject;
                    obj.transform.position = pos;
                }; 
        }
        else
        {
            this.onFinishedLoad = onFinishedLoad;
        }
    }

    #region IProcess 成员

    public IEnumerator Excec()
    {
        isFinished = false;
        req = Resources.LoadAsync(prefabPath);
        while (!req.isDone)
        {
            yield return null;
        }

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
        // The request covers 70 percent of progress and the callback the last 30. A request at 0.5
        // reports 0.35, and after the callback the value is 0.7 + 0.3 = 1.
        return req != null ? req.progress * 0.7f + (isFinished ? 0.3f : 0) : 0;
    }

    public int GetWeight()
    {
        return weight;
    }

    #endregion
}
