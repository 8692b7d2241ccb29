using UnityEngine;

/// <summary>
/// A queued load: the bundles it needs first (by size), then the engine's own operation.
/// </summary>
public class ResourceAsyncOperation
{
    public RequestType mRequestType;
    public int mAllDependencesAssetSize;
    public int mLoadDependencesAssetSize;
    public AsyncOperation asyncOperation;
    private bool mComplete;

    public ResourceAsyncOperation(RequestType requestType)
    {
        mRequestType = requestType;
    }

    public bool Complete
    {
        get { return mComplete; }
        set { mComplete = value; }
    }

    /// <summary>
    /// 0 to 1: the bundles make the first half when there are any, the engine's load the rest.
    /// </summary>
    public float Progress
    {
        get
        {
            if (mComplete)
            {
                return 1f;
            }
            float load = asyncOperation != null ? asyncOperation.progress : 0f;
            if (mAllDependencesAssetSize <= 0)
            {
                return load;
            }
            return 0.5f * mLoadDependencesAssetSize / mAllDependencesAssetSize + 0.5f * load;
        }
    }
}
