// Stand-in for Unity's UnityEngine.Shader: a named shader.
namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader() { }
    }
}
