// Stand-in for Unity's UnityEngine.Shader: a named shader.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        internal Shader() { }

        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s) || IsNull(s))
            {
                s = new Shader();
                s.name = name;
                shaders[name] = s;
            }
            return s;
        }
    }
}
