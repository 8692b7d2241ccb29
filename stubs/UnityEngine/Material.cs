// Stand-in for Unity's UnityEngine.Material: holds its shader and named properties.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores only named textures, and renderQueue starts at a fixed 2000, where Unity's follows
    /// the shader unless set.
    /// </summary>
    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Default-Material";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        internal Material() : this((Shader)null) { }

        internal override Object CloneAsset()
        {
            Material m = new Material(this);
            m.name = name + "(Clone)";
            return m;
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
    }
}
