// Stand-in for Unity's UnityEngine.LightmapData.
namespace UnityEngine
{
    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }
}
