/*
 * Loads and releases assets and scenes, choosing asset bundles or Resources by
 * ResourceCommon.isUseAssetBundle. Asset loads run at once through AssetInfoManager, but scene
 * loads are queued. LoadLevel enqueues a Request and returns its ResourceAsyncOperation, and
 * Update starts the next request only while none is current. The load coroutine clears
 * mCurrentRequest through HandleResponse once the scene is in. Open reads text files from the
 * persistent folder, and UpdateAssets uses it for the local asset info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using jalriNor.Devs;
using Object = UnityEngine.Object;

/// <summary>
/// 读取string有国际化需求，用文件路径，非国际化需求，不需要用文件路径
/// </summary>
public class ResourcesManager : TUGlobalSingleton<ResourcesManager>
{
    public delegate void HandleFinishLoadLevel();

    /// <summary>
    /// Pending scene loads in arrival order. Because Update waits until mCurrentRequest is null, at
    /// most one load is in flight.
    /// </summary>
    private Queue<Request> mAllRequests = new Queue<Request>();
    private bool mInit;
    private Request mCurrentRequest;
    public AssetInfoManager mAssetInfoManager;

    /// <summary>
    /// Update does nothing until this has run and set mInit; Awake calls it.
    /// </summary>
    public void Init()
    {
        mAssetInfoManager = new AssetInfoManager();
        mInit = true;
    }

    public override void Awake()
    {
        base.Awake();
        Init();
    }

    /// <summary>
    /// 驱动异步加载
    /// </summary>
    public void Update()
    {
        if (!mInit)
        {
            return;
        }
        if (mCurrentRequest == null && mAllRequests.Count > 0)
        {
            HandleRequest();
        }
    }

    /// <summary>
    /// 暂时只处理场景加载，之后会对其进行拓展
    /// </summary>
    private void HandleRequest()
    {
        mCurrentRequest = mAllRequests.Dequeue();
        // Only LOADSCENE starts a coroutine. needAsync picks the async or the blocking variant,
        // and both end by calling HandleResponse.
        switch (mCurrentRequest.mRequestType)
        {
            case RequestType.LOADSCENE:
                if (mCurrentRequest.needAsync)
                {
                    StartCoroutine(LoadLevelAsync(mCurrentRequest.mPath, mCurrentRequest.mHandleLevel,
                        mCurrentRequest.mResourceAsyncOperation, mCurrentRequest.needAddtive));
                }
                else
                {
                    StartCoroutine(LoadLevel(mCurrentRequest.mPath, mCurrentRequest.mHandleLevel,
                        mCurrentRequest.mResourceAsyncOperation, mCurrentRequest.needAddtive));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 处理请求完毕的资源
    /// </summary>
    private void HandleResponse()
    {
        // Clearing the current request lets the next Update dequeue the following one.
        mCurrentRequest = null;
    }

    /// <summary>
    /// 加载物体，返回物体AssetInfo对象
    /// </summary>
    public T LoadImmediate<T>(string path) where T : Object
    {
        // Bundle lookups use the full project path: "UI/Icon" becomes "Assets/Resources/UI/Icon"
        // plus the suffix AssetInfo gives for T. The Resources branch keeps the path as passed.
        string assetPath = string.Format("Assets/Resources/{0}{1}", path, AssetInfo.GetAssetSuffixByType<T>());
        T result = null;
        if (ResourceCommon.isUseAssetBundle)
        {
            AssetInfo assetInfo = mAssetInfoManager.GetAssetInfoByPath(assetPath);
            // 低内存策略不存储引用，直接load出来，卸载的时候进行unload
            result = mAssetInfoManager.LoadObjectFromAssetBundle<T>(assetInfo);
        }
        else
        {
            result = mAssetInfoManager.LoadObjectFromResources<T>(path);
        }
        return result;
    }

    public void Release<T>(string path) where T : Object
    {
        if (ResourceCommon.isUseAssetBundle)
        {
            // Rebuilds the same key as LoadImmediate, so a release has to use the same path and T
            // as the load.
            string assetPath = string.Format("Assets/Resources/{0}{1}", path, AssetInfo.GetAssetSuffixByType<T>());
            mAssetInfoManager.ReleaseAssetBundleAsset(assetPath);
        }
        else
        {
            mAssetInfoManager.ReleaseResourceAsset(path);
        }
    }

    /// <summary>
    /// 释放所有资源
    /// </summary>
    /// <returns></returns>
    public AsyncOperation ReleaseAll()
    {
        if (ResourceCommon.isUseAssetBundle)
        {
            mAssetInfoManager.ReleaseAssetBundleAllAsset();
        }
        else
        {
            mAssetInfoManager.ReleaseResourceAllAsset();
        }
        // Returned so callers can yield on it until Unity has unloaded assets that nothing
        // references.
        return Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// 加载场景方法
    /// </summary>
    /// <param name="path">路径</param>
    /// <param name="handle">后续处理</param>
    /// <param name="needAsync">是否需要异步加载 同时控制资源是否释放</param>
    /// <param name="needAddtive">是否需要添加不覆盖</param>
    /// <returns></returns>
    public ResourceAsyncOperation LoadLevel(string path, HandleFinishLoadLevel handle, bool needAsync, bool needAddtive)
    {
        // A name like "Battle" becomes "Assets/Scenes/Battle.unity". Nothing loads until Update
        // dequeues the request, so progress comes through the returned operation or handle.
        path = string.Format("Assets/Scenes/{0}.unity", path);
        ResourceAsyncOperation download = new ResourceAsyncOperation(RequestType.LOADSCENE);
        this.mAllRequests.Enqueue(new Request(path, handle, download, needAsync, needAddtive));
        return download;
    }

    /// <summary>
    /// 异步加载场景
    /// </summary>
    /// <param name="path"></param>
    /// <param name="handle">处理后续</param>
    /// <param name="operation"></param>
    /// <param name="needAddtive">是否覆盖</param>
    /// <returns></returns>
    private IEnumerator LoadLevelAsync(string path, HandleFinishLoadLevel handle, ResourceAsyncOperation operation,
        bool needAddtive)
    {
        // Stays null without bundles; every use of it sits behind the same isUseAssetBundle check.
        AssetInfo sceneAssetInfo = null;
        if (ResourceCommon.isUseAssetBundle)
        {
            sceneAssetInfo = mAssetInfoManager.GetAssetInfoByPath(path);
            // The total is set first so progress has a denominator. Dependency loading adds to
            // mLoadDependencesAssetSize through the ref argument, and the scene bundle's own size
            // is added after.
            operation.mAllDependencesAssetSize = mAssetInfoManager.GetAllAssetSize(sceneAssetInfo);
            yield return StartCoroutine(mAssetInfoManager.LoadSceneAssetBundle(sceneAssetInfo, ref operation.mLoadDependencesAssetSize));
            operation.mLoadDependencesAssetSize += sceneAssetInfo.mSize;
        }

        AsyncOperation asyncOperation = null;
        string sceneName = ResourceCommon.GetFileName(path, false);
        // needAddtive keeps the current scene's objects and adds the new scene; otherwise the
        // current scene is replaced.
        if (needAddtive)
        {
            asyncOperation = Application.LoadLevelAdditiveAsync(sceneName);
        }
        else
        {
            asyncOperation = Application.LoadLevelAsync(sceneName);
        }
        operation.asyncOperation = asyncOperation;
        yield return asyncOperation;
        // Complete is set before HandleResponse and handle run. A handle that queues another scene
        // therefore sees this one done, and its request is picked up on a later frame.
        operation.Complete = true;
        if (ResourceCommon.isUseAssetBundle)
        {
            mAssetInfoManager.UnLoadAssetBundle(sceneAssetInfo, false);
        }
        HandleResponse();
        if (handle != null)
        {
            handle();
        }
    }

    /// <summary>
    /// 同步加载，加载场景后就会直接释放
    /// </summary>
    /// <param name="path"></param>
    /// <param name="handle"></param>
    /// <param name="operation"></param>
    /// <param name="needAddtive"></param>
    /// <returns></returns>
    private IEnumerator LoadLevel(string path, HandleFinishLoadLevel handle, ResourceAsyncOperation operation, bool needAddtive)
    {
        AssetInfo sceneAssetInfo = null;
        if (ResourceCommon.isUseAssetBundle)
        {
            sceneAssetInfo = mAssetInfoManager.GetAssetInfoByPath(path);
            operation.mAllDependencesAssetSize = mAssetInfoManager.GetAllAssetSize(sceneAssetInfo);
            yield return StartCoroutine(mAssetInfoManager.LoadSceneAssetBundle(sceneAssetInfo, ref operation.mLoadDependencesAssetSize));
            operation.mLoadDependencesAssetSize += sceneAssetInfo.mSize;
        }

        string sceneName = ResourceCommon.GetFileName(path, false);
        if (needAddtive)
        {
            Application.LoadLevelAdditive(sceneName);
        }
        else
        {
            Application.LoadLevel(sceneName);
        }

        // A blocking load has no AsyncOperation, so anyone reading asyncOperation for this path
        // gets null.
        operation.asyncOperation = null;
        operation.Complete = true;
        if (ResourceCommon.isUseAssetBundle)
        {
            mAssetInfoManager.UnLoadAssetBundle(sceneAssetInfo, false);
        }
        HandleResponse();

        if (handle != null)
        {
            handle();
        }
    }

    /// <summary>
    /// 打开持久化文件夹中文档内容
    /// </summary>
    /// <param name="path">政策文本的持久化地址，详情查看ResourceCommon</param>
    /// <returns></returns>
    public static string Open(string path)
    {
        // Text is read as UTF-8. A missing file is logged and gives null, which UpdateAssets
        // treats as having no local asset info.
        string filePath = ResourceCommon.GetPersistPath(path);
        if (File.Exists(filePath))
        {
            return File.ReadAllText(filePath, System.Text.Encoding.UTF8);
        }
        else
        {
            Logger.E("file not exists!");
            return null;
        }
    }
}
