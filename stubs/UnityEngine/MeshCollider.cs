// Stand-in for Unity's UnityEngine.MeshCollider: a unit box scaled by its transform.
namespace UnityEngine
{
    public sealed class MeshCollider : Collider
    {
    }
}
