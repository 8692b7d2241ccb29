// Stand-in for Unity's UnityEngine.Texture: holds its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }
}
