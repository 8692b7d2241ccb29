/*
 * Maps asset paths to bundle records read from an XML asset list at construction, then loads
 * bundles together with everything they depend on and unloads them again. The records form a
 * graph: each AssetInfo keeps its open bundle and its dependency records, and GetDependences walks
 * that graph for loading, unloading and size totals. mLoadedAssetInfos tracks which records hold
 * an open bundle, so all of them can be released together. A separate cache keeps assets loaded
 * from Resources, by path, until their reference is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Knows which bundle holds each asset (the local asset list that the update leaves in the persistent
/// folder), loads and unloads the bundles, and keeps the assets loaded from Resources.
/// </summary>
public class AssetInfoManager
{
    /// <summary>
    /// Holds only records with a non-empty path, keyed by that path; records without a path are
    /// reached only as another record's dependencies.
    /// </summary>
    private Dictionary<string, AssetInfo> mAssetInfos = new Dictionary<string, AssetInfo>();
    /// <summary>
    /// Records whose mAssetBundle is open: added when a bundle is loaded and removed when it is
    /// unloaded.
    /// </summary>
    private List<AssetInfo> mLoadedAssetInfos = new List<AssetInfo>();
    private Dictionary<string, Object> mResourceAssets = new Dictionary<string, Object>();

    public AssetInfoManager()
    {
        // Without the list file the map stays empty, so every path lookup returns null and bundle
        // loads by path return null.
        string assetInfo = ResourcesManager.Open(ResourceCommon.GetAssetInfoFileName());
        if (assetInfo != null)
        {
            ParseAssetInfoFile(assetInfo);
        }
    }

    /// <summary>
    /// Each element: guid, size, path (if the asset is loaded by path) and dependencies (guids, comma-separated).
    /// </summary>
    private void ParseAssetInfoFile(string text)
    {
        XmlDocument doc = new XmlDocument();
        // No external resources are fetched while the list is parsed.
        doc.XmlResolver = null;
        doc.LoadXml(text);
        Dictionary<string, AssetInfo> byGUID = new Dictionary<string, AssetInfo>();
        // The first pass creates every record, so the second pass can link dependencies that
        // appear later in the file. A repeated guid or path keeps the last element.
        foreach (XmlNode node in doc.DocumentElement)
        {
            XmlElement item = node as XmlElement;
            if (item == null)
            {
                continue;
            }
            AssetInfo info = new AssetInfo();
            info.mGUID = item.GetAttribute("guid");
            info.mPath = item.GetAttribute("path");
            // A missing size attribute reads as an empty string, which Convert.ToInt32 rejects
            // with a FormatException.
            info.mSize = Convert.ToInt32(item.GetAttribute("size"));
            byGUID[info.mGUID] = info;
            if (info.mPath != string.Empty)
            {
                mAssetInfos[info.mPath] = info;
            }
        }
        foreach (XmlNode node in doc.DocumentElement)
        {
            XmlElement item = node as XmlElement;
            if (item == null)
            {
                continue;
            }
            AssetInfo info = byGUID[item.GetAttribute("guid")];
            foreach (string guid in item.GetAttribute("dependencies").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                AssetInfo dependence;
                // A dependency guid with no element of its own is skipped.
                if (byGUID.TryGetValue(guid.Trim(), out dependence))
                {
                    info.mDependencies.Add(dependence);
                }
            }
        }
    }

    public AssetInfo GetAssetInfoByPath(string path)
    {
        AssetInfo info;
        mAssetInfos.TryGetValue(path, out info);
        return info;
    }

    /// <summary>
    /// The size of the asset's bundle and of every bundle it needs.
    /// </summary>
    public int GetAllAssetSize(AssetInfo assetInfo)
    {
        int size = assetInfo.mSize;
        // Each needed bundle counts once: if A needs B and C, and B also needs C, the total is A +
        // B + C.
        foreach (AssetInfo dependence in GetDependences(assetInfo))
        {
            size += dependence.mSize;
        }
        return size;
    }

    /// <summary>
    /// Every bundle the asset needs, each once, the ones they need first.
    /// </summary>
    private List<AssetInfo> GetDependences(AssetInfo assetInfo)
    {
        List<AssetInfo> dependences = new List<AssetInfo>();
        CollectDependences(assetInfo, dependences);
        // A cycle leading back to the asset would list the asset among its own needs; removing it
        // keeps the asset out of the result.
        dependences.Remove(assetInfo);
        return dependences;
    }

    private void CollectDependences(AssetInfo assetInfo, List<AssetInfo> dependences)
    {
        foreach (AssetInfo dependence in assetInfo.mDependencies)
        {
            // The Contains check stops both duplicates and endless recursion on cyclic
            // dependencies.
            if (!dependences.Contains(dependence))
            {
                dependences.Add(dependence);
                CollectDependences(dependence, dependences);
            }
        }
    }

    private void LoadAssetBundle(AssetInfo assetInfo)
    {
        // A bundle is opened at most once; one that is already open is reused.
        if (assetInfo.mAssetBundle == null)
        {
            string file = assetInfo.mGUID + ResourceCommon.assetbundleFileSuffix;
            assetInfo.mAssetBundle = AssetBundle.CreateFromFile(ResourceCommon.GetPersistPath(file));
            mLoadedAssetInfos.Add(assetInfo);
        }
    }

    public T LoadObjectFromAssetBundle<T>(AssetInfo assetInfo) where T : Object
    {
        if (assetInfo == null)
        {
            return null;
        }
        foreach (AssetInfo dependence in GetDependences(assetInfo))
        {
            LoadAssetBundle(dependence);
        }
        LoadAssetBundle(assetInfo);
        // Null here means the bundle file could not be opened.
        if (assetInfo.mAssetBundle == null)
        {
            return null;
        }
        return assetInfo.mAssetBundle.Load(ResourceCommon.GetFileName(assetInfo.mPath, false), typeof(T)) as T;
    }

    public T LoadObjectFromResources<T>(string path) where T : Object
    {
        Object asset;
        // Unity's == treats a destroyed object as null, so a destroyed or never-found asset is
        // loaded again instead of being served from the cache.
        if (!mResourceAssets.TryGetValue(path, out asset) || asset == null)
        {
            asset = Resources.Load<T>(path);
            mResourceAssets[path] = asset;
        }
        return asset as T;
    }

    /// <summary>
    /// Loads the bundles a scene needs and then the scene's own, adding the needed ones' sizes to loadSize.
    /// </summary>
    public IEnumerator LoadSceneAssetBundle(AssetInfo assetInfo, ref int loadSize)
    {
        // loadSize receives only the needed bundles' sizes, not the scene's own. This method is
        // not an iterator itself, so the loads happen during the call and the returned enumerator
        // only waits one frame.
        foreach (AssetInfo dependence in GetDependences(assetInfo))
        {
            LoadAssetBundle(dependence);
            loadSize += dependence.mSize;
        }
        LoadAssetBundle(assetInfo);
        return NextFrame();
    }

    private IEnumerator NextFrame()
    {
        yield return null;
    }

    public void ReleaseAssetBundleAsset(string path)
    {
        AssetInfo assetInfo = GetAssetInfoByPath(path);
        if (assetInfo != null)
        {
            // Unloading with true destroys objects loaded from the bundle, and bundles this asset
            // shares with other assets are unloaded as well.
            UnLoadAssetBundle(assetInfo, true);
        }
    }

    /// <summary>
    /// Drops the reference: Resources.UnloadUnusedAssets (ResourcesManager.ReleaseAll) frees the asset.
    /// </summary>
    public void ReleaseResourceAsset(string path)
    {
        mResourceAssets.Remove(path);
    }

    public void ReleaseAssetBundleAllAsset()
    {
        // A copy is walked because UnLoadAssetBundle removes entries from mLoadedAssetInfos, and
        // changing the list while enumerating it would throw.
        foreach (AssetInfo assetInfo in mLoadedAssetInfos.ToArray())
        {
            UnLoadAssetBundle(assetInfo, true);
        }
    }

    public void ReleaseResourceAllAsset()
    {
        mResourceAssets.Clear();
    }

    /// <summary>
    /// Unloads the asset's bundle and the bundles it needs.
    /// </summary>
    public void UnLoadAssetBundle(AssetInfo assetInfo, bool unloadAllLoadedObjects)
    {
        List<AssetInfo> assetInfos = GetDependences(assetInfo);
        assetInfos.Add(assetInfo);
        foreach (AssetInfo info in assetInfos)
        {
            // Bundles that are already closed are skipped, so a repeated call changes nothing.
            if (info.mAssetBundle != null)
            {
                info.mAssetBundle.Unload(unloadAllLoadedObjects);
                info.mAssetBundle = null;
                mLoadedAssetInfos.Remove(info);
            }
        }
    }
}
