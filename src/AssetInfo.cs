using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One asset of the local asset list: the bundle that holds it (its id), its path in the project, its size
/// and the bundles it needs loaded first.
/// </summary>
public class AssetInfo
{
    private static Dictionary<Type, string> mSuffixes = new Dictionary<Type, string>
    {
        { typeof(GameObject), ".prefab" },
        { typeof(TextAsset), ".txt" },
        { typeof(Material), ".mat" },
        { typeof(Texture), ".png" },
        { typeof(Texture2D), ".png" },
        { typeof(AudioClip), ".mp3" },
        { typeof(AnimationClip), ".anim" },
        { typeof(Shader), ".shader" },
    };

    public string mGUID;
    public string mPath;
    public int mSize;
    public List<AssetInfo> mDependencies = new List<AssetInfo>();
    public AssetBundle mAssetBundle;

    /// <summary>
    /// The file suffix an asset of type T has in the project, e.g. ".prefab".
    /// </summary>
    public static string GetAssetSuffixByType<T>() where T : Object
    {
        string suffix;
        return mSuffixes.TryGetValue(typeof(T), out suffix) ? suffix : string.Empty;
    }
}
