// Stand-in for Unity's UnityEngine.Texture2D: a blank texture.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }
}
