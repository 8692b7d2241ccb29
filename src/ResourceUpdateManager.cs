/*
 * Keeps an installed Android build and its downloaded asset bundles in step with a server.
 * UpdateApkVersion runs first: it fetches the server's APK version XML. When that version string
 * differs from the local one, it either downloads and hands over a new APK (forceUpdate) or
 * reports completion; when the strings match it calls UpdateAssets. UpdateAssets compares local
 * and server asset-info XML by GUID and MD5 and fills mUpdateAssets, which DownLoadAssets drains
 * one bundle per coroutine, each download's callback starting the next. Progress counters, retry
 * state and OnUpdateComplete are fields shared by every step, so starting a second run part way
 * through resets them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using galmetra.SDK;
using jalriNor.Devs;

public class ResourceUpdateManager : TUSingleton<ResourceUpdateManager>
{
    delegate void HandleFinishDownload(WWW www);
    delegate void HandleFinishDownloadV2(byte[] www);

    /// <summary>
    /// Progress counters: the Size pair counts files and the Bytes pair sums mAssetSize values. The
    /// starting 1s hold only until UpdateAssets sets them to 0.
    /// </summary>
    public int mAllNeedDownLoadSize = 1;
    public int mCurrentDownLoadSize = 1;
    public int mAllNeedDownLoadBytes = 1;
    public int mCurrentDownLoadBytes = 1;
    public string mCurVersion;
    public Dictionary<string, AssetVersionInfo> mLocalAssetInfo;
    public Dictionary<string, AssetVersionInfo> mServerAssetInfo;
    public List<AssetVersionInfo> mUpdateAssets;
    public ApkVersionFile mApkVersionFile = new ApkVersionFile();
    public bool mComplete;

    //for test start
    public bool mNetworkConnections = true;
    private string message = "init";
    //for test end

    public string mCurrentDownLoadAsset;
    /// <summary>
    /// Together with mCurrentDownLoadAsset, counts repeated attempts at one URL inside DownLoad.
    /// Only a different URL resets it to 0; a successful download does not.
    /// </summary>
    public int mCurrentDownLoadAssetFailedTimes;

    /// <summary>
    /// Set to 5 in UpdateAssets. DownLoad gives up once the failure count exceeds it and sets
    /// mForceTermination.
    /// </summary>
    public int mMaxRepeatDownLoadTimes;
    public bool mForceTermination;
    float apk_progress = 0f;

    Action OnUpdateComplete;

    public bool isUpdateApkState = false;

    /// <summary>
    /// Live handle of the APK download, so Update can read its progress. DownLoadAPK disposes it
    /// and sets it back to null when the transfer ends.
    /// </summary>
    public WWW apkWWW = null;

    /// <summary>
    /// Copies apkWWW.progress into apk_progress each frame while an APK download is under way.
    /// </summary>
    public void Update()
    {
        if (isUpdateApkState && apkWWW != null)
        {
            apk_progress = apkWWW.progress;
        }
    }

    public void UpdateApkVersion(Action callback)
    {
        // Every branch that finishes without an APK install calls this stored callback.
        OnUpdateComplete = callback;
        isUpdateApkState = true;
        mCurVersion = SDKConnect.Singleton.getVersionName();
        message = "CurVersion: " + mCurVersion;
        if (mCurVersion == string.Empty)
        {
            message = "CurVersion wrong ......";
            return;
        }
        message = ("waitting,checking apk version information!");
        StartCoroutine(DownLoadCheckApkVersionFile(ResourceCommon.ApkVersionAddress, delegate(WWW serverApkVersionFile)
        {
            message = ("get server apk version finish, ready prase......");
            ParseApkVersionFile(serverApkVersionFile.text, ref mApkVersionFile);
            if (mApkVersionFile.version == null)
            {
                message = ("update version wrong");
                return;
            }
            Logger.D("mApkVersionFile.version = " + mApkVersionFile.version + "   mCurVersion = " + mCurVersion);

            // Any difference counts, not only a newer server version. Because the strings are only
            // compared for equality, "1.0.1" and "0.9" against "1.0.0" both take this branch.
            if (!mApkVersionFile.version.Equals(mCurVersion))
            {
                message = ("version different");
                // forceUpdate downloads the new APK and never calls OnUpdateComplete. Otherwise
                // the game continues on the current build without checking assets.
                if (mApkVersionFile.forceUpdate)
                {
                    message = ("check max version: " + mApkVersionFile.version);
                    Update_ThenInstallAPK();
                }
                else
                {
                    message = ("check min version:" + mApkVersionFile.version);
                    isUpdateApkState = false;
                    OnUpdateComplete();
                }
            }
            else
            {
                message = ("it is same with server version, ready update assets!");
                if (ResourceCommon.isUseAssetBundle)
                {
                    UpdateAssets();
                }
                else
                {
                    // Without asset bundles there is nothing to download, so completion is
                    // reported at once with mComplete left false.
                    isUpdateApkState = false;
                    mComplete = false;
                    OnUpdateComplete();
                }
            }
        }));
    }
    public void Update_ThenInstallAPK()
    {
        // The callback reads the field apkWWW rather than its own parameter. Both refer to the
        // same request, which DownLoadAPK disposes only after the callback returns.
        StartCoroutine(DownLoadAPK(mApkVersionFile.updateAddress, delegate(WWW apkWW)
        {
            // Writes the APK bytes under the persistent path, using the file name of
            // ResourceCommon.ApkAddress, then passes that path to SDKConnect.openFile.
            string file = ReplaceLocalRes(ResourceCommon.GetFileName(ResourceCommon.ApkAddress), apkWWW.bytes);
            SDKConnect.Singleton.openFile(file);
        }));
    }
    IEnumerator DownLoadAPK(string url, HandleFinishDownload finishFun)
    {
        Logger.D("down load apk start ..." + url);
        apkWWW = new WWW(url);
        yield return this.apkWWW;
        Logger.D("down load apk finish ...");
        // On failure it only logs and sets mNetworkConnections to false. finishFun is not called,
        // so the APK flow stops here.
        if (!string.IsNullOrEmpty(this.apkWWW.error))
        {
            Logger.E(this.apkWWW.error);
            mNetworkConnections = false;
            OnUpdateError();
        }
        else
        {
            if (finishFun != null)
            {
                finishFun(this.apkWWW);
            }
        }
        // Runs after finishFun, so the callback has to read the bytes before returning.
        this.apkWWW.Dispose();
        this.apkWWW = null;
    }

    //资源更新处理状态
    public void UpdateAssets()
    {
        // Resets all update state before a run. The dictionaries are recreated because
        // ParseAssetInfoFile uses Add, which would throw on GUIDs left over from an earlier run.
        isUpdateApkState = false;
        mLocalAssetInfo = new Dictionary<string, AssetVersionInfo>();
        mServerAssetInfo = new Dictionary<string, AssetVersionInfo>();
        mUpdateAssets = new List<AssetVersionInfo>();
        mAllNeedDownLoadSize = 0;
        mCurrentDownLoadSize = 0;
        mAllNeedDownLoadBytes = 0;
        mCurrentDownLoadBytes = 0;
        // 是否更新完毕
        mComplete = false;
        mCurrentDownLoadAsset = String.Empty;
        mCurrentDownLoadAssetFailedTimes = 0;
        mMaxRepeatDownLoadTimes = 5;
        // 是否强行终止 有些资源是必须更新完的
        mForceTermination = false;

        // 加载本地版本信息
        string localAssetInfo = ResourcesManager.Open(ResourceCommon.GetAssetInfoFileName());
        // A missing local info file leaves mLocalAssetInfo empty, so NeedUpdate queues every asset
        // the server lists.
        if(localAssetInfo != null)
        {
            ParseAssetInfoFile(localAssetInfo, mLocalAssetInfo);
        }
        else
        {
            Logger.D("亲 你的版本信息全部丢失了 所以你准备全部重新下资源吧 !");
        }
        
        // 加载服务器版本信息
        StartCoroutine(DownLoad(ResourceCommon.GetServerPath(ResourceCommon.GetAssetInfoFileName()), delegate(WWW assetInfo)
        {
            ParseAssetInfoFile(assetInfo.text, mServerAssetInfo);
            if (NeedUpdate())
            {
                // Only the file count is set here; NeedUpdate has already summed
                // mAllNeedDownLoadBytes.
                this.mAllNeedDownLoadSize = mUpdateAssets.Count;
                DownLoadAssets();
            }
            else
            {
                this.mComplete = true;
                OnUpdateComplete();
            }
        }));
    }

    /// <summary>
    /// 下载失败时记录错误日志
    /// </summary>
    void OnUpdateError()
    {
        Logger.E("www error!");
    }
    /// <summary>
    /// 解析Apk版本信息
    /// </summary>
    void ParseApkVersionFile(string text, ref ApkVersionFile version)
    {
        // Expects one root element carrying version, forceUpdate, size and updateAddress
        // attributes. GetAttribute returns an empty string for a missing attribute, which makes
        // bool.Parse or int.Parse throw FormatException.
        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs or entities referenced by the downloaded text are not
        // fetched.
        doc.XmlResolver = null;
        doc.LoadXml(text);
        XmlElement root = doc.DocumentElement;

        version.version = root.GetAttribute("version");
        version.forceUpdate = bool.Parse(root.GetAttribute("forceUpdate"));
        version.size = int.Parse(root.GetAttribute("size"));
        version.updateAddress = root.GetAttribute("updateAddress");
    }
    /// <summary>
    /// 解析资源版本信息
    /// </summary>
    /// <param name="text"></param>
    void ParseAssetInfoFile(string text, Dictionary<string, AssetVersionInfo> assetVersionInfo)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(text);
        XmlElement root = doc.DocumentElement;

        // Each child of the root must be an element with guid, md5 and size attributes. A
        // non-element child fails the XmlElement cast, a missing or non-numeric size makes
        // Convert.ToInt32 throw, and a repeated guid makes Dictionary.Add throw.
        foreach (XmlElement item in root)
        {
            AssetVersionInfo info = new AssetVersionInfo();
            info.mGUID = item.GetAttribute("guid");
            info.mMd5 = item.GetAttribute("md5");
            info.mAssetSize = Convert.ToInt32(item.GetAttribute("size"));
            assetVersionInfo.Add(info.mGUID, info);
        }
    }

    /// <summary>
    /// Queues every server entry that is absent locally or whose MD5 differs, adding its size to
    /// mAllNeedDownLoadBytes. Example: local {a:1, b:2} and server {a:1, b:3, c:4} queue b and c;
    /// entries found only in the local file are ignored.
    /// </summary>
    bool NeedUpdate()
    {
        foreach (KeyValuePair<string, AssetVersionInfo> item in mServerAssetInfo)
        {
            if (mLocalAssetInfo.ContainsKey(item.Key))
            {
                if (mLocalAssetInfo[item.Key].mMd5 != item.Value.mMd5)
                {
                    mUpdateAssets.Add(item.Value);
		            mAllNeedDownLoadBytes += mServerAssetInfo[item.Key].mAssetSize;
                }
            }
            else
            {
                mUpdateAssets.Add(item.Value);
		        mAllNeedDownLoadBytes += mServerAssetInfo[item.Key].mAssetSize;
            }
        }
        return mUpdateAssets.Count > 0 ? true : false;
    }
	/// <summary>
	/// Creates the folder if needed, overwrites any existing file at the persistent path for
	/// fileName, and returns that full path.
	/// </summary>
	string ReplaceLocalRes(string fileName, byte[] data)
    {
        string path = ResourceCommon.GetPersistPath(fileName);
        ResourceCommon.CheckFolder(ResourceCommon.GetFloder(path));
        File.WriteAllBytes(path, data);
        return path;
    }

    /// <summary>
    /// Makes a single attempt with no retry counting, unlike DownLoad. On error finishFun is
    /// skipped and mNetworkConnections becomes false.
    /// </summary>
    IEnumerator DownLoadCheckApkVersionFile(string url, HandleFinishDownload finishFun)
    {
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Logger.E(www.error);
            mNetworkConnections = false;
            OnUpdateError();
		}
		else
		{
            if (finishFun != null)
            {
                finishFun(www);
            }
		}
        www.Dispose();
        www = null;
    }
    /// <summary>
    /// Each call takes the head of mUpdateAssets, and that download's callback calls DownLoadAssets
    /// again, so bundles arrive strictly one after another.
    /// </summary>
    void DownLoadAssets()
    {
        // With the list empty, the server info file is fetched again and only now saved locally,
        // after every bundle has succeeded. If a run stops early, the old local file makes the
        // next run queue the unfinished bundles again.
        if (mUpdateAssets.Count == 0)
        {
            StartCoroutine(DownLoad(ResourceCommon.GetServerPath(ResourceCommon.GetAssetInfoFileName()), delegate(WWW bytes)
            {
                ReplaceLocalRes(ResourceCommon.GetAssetInfoFileName(), bytes.bytes);
                OnUpdateComplete();
                mComplete = true;
            }));
            return;
        }
        string file = mUpdateAssets[0].mGUID + ResourceCommon.assetbundleFileSuffix;

        // Both counters advance when a download starts, not when it ends, so they run one file
        // ahead of what is on disk.
        mCurrentDownLoadSize ++;

	mCurrentDownLoadBytes += mUpdateAssets[0].mAssetSize;
        mUpdateAssets.RemoveAt(0);
        StartCoroutine(DownLoad(ResourceCommon.GetServerPath(file), delegate(WWW bytes)
        {
            ReplaceLocalRes(file, bytes.bytes);
            if (ResourceCommon.isAssetCompress)
            {
                // Use Lzma
                string bundlePath = ResourceCommon.GetPersistPath(file);
                // Decompresses the just-written file in place by its persistent path, so the write
                // above must come first.
                GzipHelper.UnLZMAFile(bundlePath);
            }
            DownLoadAssets();
        }));

        Logger.D("update new asset = " + file);
    }

    /// <summary>
    /// On error it starts a fresh coroutine for the same URL, which raises
    /// mCurrentDownLoadAssetFailedTimes. With the limit at 5, counts 0 to 5 cover six attempts; the
    /// seventh call sees 6 &gt; 5, sets mForceTermination and stops without calling finishFun.
    /// </summary>
    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        if (mCurrentDownLoadAsset == url)
        {
            mCurrentDownLoadAssetFailedTimes ++;
        }
        else
        {
            mCurrentDownLoadAssetFailedTimes = 0;
            mCurrentDownLoadAsset = url;
        }
        if (mCurrentDownLoadAssetFailedTimes > mMaxRepeatDownLoadTimes)
        {
            mForceTermination = true;
            OnUpdateError();
            yield break;
        }

        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            www.Dispose();
            www = null;
            StartCoroutine(DownLoad(url, finishFun));
        }
        else
        {
            if (finishFun != null)
            {
                finishFun(www);
            }
            www.Dispose();
            www = null;
        }
    }
}
