// Stand-in for Unity's UnityEngine.LightmapSettings: holds the scene's lightmaps.
namespace UnityEngine
{
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }
}
