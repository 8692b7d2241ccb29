// Stand-in for Unity's UnityEngine.Texture.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
