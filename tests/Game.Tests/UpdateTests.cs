/*
 * Tests the asset update against a local HTTP server and ResourcesManager's scene and object
 * loads. UpdateServer serves a temp folder on a free loopback port, counts requests by file name
 * and publishes its address in the GAME_UPDATE_SERVER environment variable. Helpers write the
 * version file, the asset list and LZMA bundles in the shape the update reads, and Installed puts
 * an earlier install into the persistent folder. RunUntil advances the game in 0.1 s steps while
 * the downloads run in real time. Dispose resets the static resource flags and the environment
 * variable, because xUnit creates and disposes a new instance for each test.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SharpCompress.Compressors.LZMA;
using UnityEngine;
using Xunit;

/// <summary>
/// The asset update against a local update server, and ResourcesManager's loads.
/// </summary>
public class UpdateTests : IDisposable
{
    /// <summary>
    /// The update server's stand-in: serves the files of a temp folder on loopback and counts the requests.
    /// </summary>
    sealed class UpdateServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Number of requests per file name, missing files included, so retries against a 404 are
        /// counted too.
        /// </summary>
        readonly ConcurrentDictionary<string, int> hits = new ConcurrentDictionary<string, int>();
        public readonly string Folder = Directory.CreateTempSubdirectory("update-server").FullName;
        /// <summary>
        /// Field initializers run before the constructor, so the port is chosen before the listener
        /// prefix is added.
        /// </summary>
        public readonly string Address = "http://127.0.0.1:" + FreePort() + "/";

        public UpdateServer()
        {
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Serve);
            // Set only after the listener has started, so the address already answers when the
            // update reads it.
            Environment.SetEnvironmentVariable("GAME_UPDATE_SERVER", Address);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose closes the listener, which ends the serving
                // loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                // The URL path without its leading slash is both the file name in Folder and the
                // key for the hit count.
                string name = context.Request.Url.AbsolutePath.TrimStart('/');
                hits.AddOrUpdate(name, 1, (key, n) => n + 1);
                string file = Path.Combine(Folder, name);
                if (File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        public void Put(string name, byte[] body) { File.WriteAllBytes(Path.Combine(Folder, name), body); }
        public void Put(string name, string text) { Put(name, Encoding.UTF8.GetBytes(text)); }
        /// <summary>
        /// A name that was never requested counts as 0.
        /// </summary>
        public int Hits(string name) { int n; return hits.TryGetValue(name, out n) ? n : 0; }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(Folder, true);
        }
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free port; the probe is stopped at once so a listener can
        // take the port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static string VersionFile(string version, bool force, string updateAddress)
    {
        // Boolean ToString gives "True" or "False", so it is lowered to match the XML form "true"
        // or "false".
        return "<ApkVersion version=\"" + version + "\" forceUpdate=\"" + force.ToString().ToLower() + "\" size=\"3\" updateAddress=\"" + updateAddress + "\"/>";
    }

    /// <summary>
    /// Each argument reads "guid md5 size", optionally followed by a path and its dependencies,
    /// separated by spaces: "main m1 30 Assets/Scenes/Main.unity shared" gives guid main, md5 m1,
    /// size 30, that path and the dependency shared.
    /// </summary>
    static string AssetList(params string[] guidMd5Size)
    {
        StringBuilder xml = new StringBuilder("<AssetInfo>");
        foreach (string asset in guidMd5Size)
        {
            string[] p = asset.Split(' ');
            xml.Append("<Asset guid=\"" + p[0] + "\" md5=\"" + p[1] + "\" size=\"" + p[2] + "\"" + (p.Length > 3 ? " path=\"" + p[3] + "\"" : "") + (p.Length > 4 ? " dependencies=\"" + p[4] + "\"" : "") + "/>");
        }
        return xml.Append("</AssetInfo>").ToString();
    }

    /// <summary>
    /// LZMA as the bundle packer writes it: 5 bytes of properties, the unpacked size (8 bytes), the data.
    /// </summary>
    static byte[] Lzma(string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        MemoryStream body = new MemoryStream();
        byte[] properties;
        // Disposing the LZMA stream ends the encoding, so body holds every compressed byte before
        // it is copied.
        using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, body))
        {
            lzma.Write(data, 0, data.Length);
            properties = lzma.Properties;
        }
        MemoryStream file = new MemoryStream();
        // Only the first five property bytes are written, followed by the unpacked length as an
        // 8-byte long.
        file.Write(properties, 0, 5);
        file.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
        file.Write(body.ToArray(), 0, (int)body.ToArray().Length);
        return file.ToArray();
    }

    /// <summary>
    /// Runs the game until the condition holds (the downloads run in real time), 10 s at most.
    /// </summary>
    static bool RunUntil(Func<bool> condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
            GameTest.Do("wait 0.1");
        // The condition is checked once more, so a change during the last wait still counts.
        return condition();
    }

    /// <summary>
    /// The persistent folder, with what an earlier install left there.
    /// </summary>
    static string Installed(string assetList, params string[] bundleAndText)
    {
        // PersistFolder is joined to the names without a separator, so it must end with one.
        string folder = ResourceCommon.PersistFolder;
        Directory.CreateDirectory(folder);
        File.WriteAllText(folder + "AssetInfo.xml", assetList);
        // The arguments come in pairs of bundle name and file text; each becomes name +
        // ".assetbundle".
        for (int i = 0; i < bundleAndText.Length; i += 2)
            File.WriteAllText(folder + bundleAndText[i] + ".assetbundle", bundleAndText[i + 1]);
        return folder;
    }

    public void Dispose()
    {
        ResourceCommon.isUseAssetBundle = false;
        ResourceCommon.isAssetCompress = false;
        Environment.SetEnvironmentVariable("GAME_UPDATE_SERVER", null);
    }

    [Fact]
    public void SameVersionDownloadsTheChangedBundleUnpacksItAndKeepsTheServersList()
    {
        string data = GameTest.Boot();
        ResourceCommon.isUseAssetBundle = true;
        ResourceCommon.isAssetCompress = true;
        // The installed list and the server's list differ only in the weapons md5 (m1 against m2),
        // so weapons is the only changed bundle.
        string folder = Installed(AssetList("weapons m1 8", "ui u1 5"), "weapons", "weapons1", "ui", "ui v1");
        using (UpdateServer server = new UpdateServer())
        {
            string serverList = AssetList("weapons m2 8", "ui u1 5");
            server.Put("ApkVersion.xml", VersionFile("1.0.0", false, server.Address + "Game.apk"));
            server.Put("AssetInfo.xml", serverList);
            server.Put("weapons.assetbundle", Lzma("weapons2"));
            bool updated = false;

            ResourceUpdateManager.Singleton.UpdateApkVersion(() => updated = true);

            Assert.True(RunUntil(() => updated));
            // The persistent folder lies inside the data folder that Boot returned.
            Assert.StartsWith(data, folder);
            Assert.Equal("weapons2", File.ReadAllText(folder + "weapons.assetbundle"));
            Assert.Equal("ui v1", File.ReadAllText(folder + "ui.assetbundle"));
            // After the update the server's list replaces the installed one, word for word.
            Assert.Equal(serverList, File.ReadAllText(folder + "AssetInfo.xml"));
            // ui is unchanged, so it is never requested and its installed text stays.
            Assert.Equal(0, server.Hits("ui.assetbundle"));
            Assert.Equal(1, ResourceUpdateManager.Singleton.mCurrentDownLoadSize);
            // One bundle is downloaded, and the byte count is the 8 listed for it, not the
            // compressed file's length.
            Assert.Equal(8, ResourceUpdateManager.Singleton.mCurrentDownLoadBytes);
        }
    }

    [Fact]
    public void ServerDownLeavesTheInstalledAssetsAndDoesNotCallBack()
    {
        GameTest.Boot();
        ResourceCommon.isUseAssetBundle = true;
        string folder = Installed(AssetList("weapons m1 8"), "weapons", "weapons1");
        // A port that was free a moment ago with nothing listening, so every request is refused.
        Environment.SetEnvironmentVariable("GAME_UPDATE_SERVER", "http://127.0.0.1:" + FreePort() + "/");
        bool updated = false;

        ResourceUpdateManager.Singleton.UpdateApkVersion(() => updated = true);

        // The update gives up once the connection flag drops; the extra second allows for a late
        // callback.
        Assert.True(RunUntil(() => !ResourceUpdateManager.Singleton.mNetworkConnections));
        GameTest.Do("wait 1");
        Assert.False(updated);
        Assert.Equal("weapons1", File.ReadAllText(folder + "weapons.assetbundle"));
        Assert.Equal(AssetList("weapons m1 8"), File.ReadAllText(folder + "AssetInfo.xml"));
    }

    [Fact]
    public void NewerVersionDownloadsThePackageOnlyWhenForcedElseTheUpdateEnds()
    {
        GameTest.Boot();
        ResourceCommon.isUseAssetBundle = true;
        string folder = Installed(AssetList("weapons m1 8"), "weapons", "weapons1");
        using (UpdateServer server = new UpdateServer())
        {
            server.Put("AssetInfo.xml", AssetList("weapons m2 8"));
            server.Put("Game-1.1.0.apk", "apk");
            bool updated = false;

            // A newer version that is not forced: the update calls back without fetching the
            // package or the asset list.
            server.Put("ApkVersion.xml", VersionFile("1.1.0", false, server.Address + "Game-1.1.0.apk"));
            ResourceUpdateManager.Singleton.UpdateApkVersion(() => updated = true);
            Assert.True(RunUntil(() => updated));
            updated = false;
            Assert.Equal(0, server.Hits("Game-1.1.0.apk"));
            Assert.Equal(0, server.Hits("AssetInfo.xml"));
            Assert.False(File.Exists(folder + "Game.apk"));

            // Forced: the package is saved as Game.apk in the persistent folder, the asset list is
            // not fetched and there is no callback.
            server.Put("ApkVersion.xml", VersionFile("1.1.0", true, server.Address + "Game-1.1.0.apk"));
            ResourceUpdateManager.Singleton.UpdateApkVersion(() => updated = true);
            Assert.True(RunUntil(() => File.Exists(folder + "Game.apk")));
            Assert.Equal("apk", File.ReadAllText(folder + "Game.apk"));
            Assert.Equal(0, server.Hits("AssetInfo.xml"));
            Assert.False(updated);
        }
    }

    [Fact]
    public void ABundleTheServerLacksIsRetriedFiveTimesThenTheUpdateStops()
    {
        GameTest.Boot();
        ResourceCommon.isUseAssetBundle = true;
        string folder = Installed(AssetList("weapons m1 8"), "weapons", "weapons1");
        using (UpdateServer server = new UpdateServer())
        {
            server.Put("ApkVersion.xml", VersionFile("1.0.0", false, server.Address + "Game.apk"));
            server.Put("AssetInfo.xml", AssetList("weapons m2 8"));
            bool updated = false;

            ResourceUpdateManager.Singleton.UpdateApkVersion(() => updated = true);

            Assert.True(RunUntil(() => ResourceUpdateManager.Singleton.mForceTermination));
            GameTest.Do("wait 1");
            // The server never has the bundle, so the six requests are the first try plus five
            // retries.
            Assert.Equal(6, server.Hits("weapons.assetbundle"));
            Assert.False(updated);
            Assert.Equal("weapons1", File.ReadAllText(folder + "weapons.assetbundle"));
            Assert.Equal(AssetList("weapons m1 8"), File.ReadAllText(folder + "AssetInfo.xml"));
        }
    }

    [Fact]
    public void LoadLevelQueuesTheSceneAndItsProgressReachesDone()
    {
        GameTest.Boot();
        bool loaded = false;

        ResourceAsyncOperation operation = ResourcesManager.Singleton.LoadLevel("Main", () => loaded = true, true, false);

        // Progress is still 0 right after LoadLevel returns, so the load has been queued, not run.
        Assert.Equal(0f, operation.Progress);
        Assert.True(RunUntil(() => loaded));
        Assert.True(operation.Complete);
        Assert.Equal(1f, operation.Progress);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.NotNull(GameTest.Find("_MainUIManager"));
        Assert.NotNull(GameTest.Find("_ResourcesManager"));
    }

    [Fact]
    public void WithBundlesTheSceneCountsItsBundlesAndObjectsComeFromTheDownloadedBundle()
    {
        GameTest.Boot();
        ResourceCommon.isUseAssetBundle = true;
        // main depends on shared, and notice is a separate object bundle with its own path.
        Installed(AssetList("shared s1 10", "main m1 30 Assets/Scenes/Main.unity shared", "notice n1 5 Assets/Resources/Config/Notice.txt"),
            "shared", "shared", "main", "main", "notice", "hello");
        bool loaded = false;

        ResourceAsyncOperation operation = ResourcesManager.Singleton.LoadLevel("Main", () => loaded = true, false, false);

        Assert.True(RunUntil(() => loaded));
        // The scene counts main and its dependency shared, 30 + 10 = 40; notice is not part of it.
        Assert.Equal(40, operation.mAllDependencesAssetSize);
        Assert.Equal(40, operation.mLoadDependencesAssetSize);
        Assert.Equal(1f, operation.Progress);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal("hello", ResourcesManager.Singleton.LoadImmediate<TextAsset>("Config/Notice").text);
        ResourcesManager.Singleton.Release<TextAsset>("Config/Notice");
        // After Release, the notice's entry no longer holds its bundle.
        Assert.Null(ResourcesManager.Singleton.mAssetInfoManager.GetAssetInfoByPath("Assets/Resources/Config/Notice.txt").mAssetBundle);
    }
}
