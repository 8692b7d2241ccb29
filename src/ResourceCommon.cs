using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Settings and paths of the asset update and of the bundle loading.
/// </summary>
public static class ResourceCommon
{
    // 资源是否从下载的AssetBundle加载（否则从Resources）
    public static bool isUseAssetBundle = false;
    // 下载的AssetBundle是否经过LZMA压缩
    public static bool isAssetCompress = false;
    public static string assetbundleFileSuffix = ".assetbundle";

    /// <summary>
    /// The update server: the environment variable GAME_UPDATE_SERVER, by default a server on this machine.
    /// </summary>
    public static string ServerAddress
    {
        get
        {
            string address = Environment.GetEnvironmentVariable("GAME_UPDATE_SERVER");
            return string.IsNullOrEmpty(address) ? "http://127.0.0.1:8080/" : address;
        }
    }

    public static string ApkVersionAddress { get { return GetServerPath("ApkVersion.xml"); } }

    public static string ApkAddress { get { return GetServerPath("Game.apk"); } }

    /// <summary>
    /// The folder under the persistent data path that holds the downloaded files.
    /// </summary>
    public static string PersistFolder { get { return Application.persistentDataPath + "/Update/"; } }

    public static string GetFileName(string path, bool suffix)
    {
        string name = path.Substring(path.Replace('\\', '/').LastIndexOf('/') + 1);
        if (!suffix && name.LastIndexOf('.') > 0)
        {
            name = name.Substring(0, name.LastIndexOf('.'));
        }
        return name;
    }

    public static string GetFileName(string path)
    {
        return GetFileName(path, true);
    }

    public static string GetPersistPath(string fileName)
    {
        return PersistFolder + fileName;
    }

    public static string GetAssetInfoFileName()
    {
        return "AssetInfo.xml";
    }

    public static string GetServerPath(string fileName)
    {
        return ServerAddress.TrimEnd('/') + "/" + fileName;
    }

    public static void CheckFolder(string folder)
    {
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }

    public static string GetFloder(string path)
    {
        return Path.GetDirectoryName(path);
    }
}
