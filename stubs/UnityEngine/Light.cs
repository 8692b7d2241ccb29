// Stand-in for Unity's UnityEngine.Light: holds its values.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
    }
}
