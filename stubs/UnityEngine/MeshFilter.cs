// Stand-in for Unity's UnityEngine.MeshFilter.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
    }
}
