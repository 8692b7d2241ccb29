// Stand-in for Unity's UnityEngine.Material: holds its shader and named properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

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
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        internal Material() : this((Shader)null) { }

        internal override Object CloneAsset()
        {
            Material m = new Material(this);
            m.name = name + "(Clone)";
            return m;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { Vector4 v = GetVector("_MainTex_ST"); return new Vector2(v.z, v.w); }
            set { Vector4 v = GetVector("_MainTex_ST"); v.z = value.x; v.w = value.y; SetVector("_MainTex_ST", v); }
        }

        public Vector2 mainTextureScale
        {
            get { Vector4 v = vectors.ContainsKey("_MainTex_ST") ? vectors["_MainTex_ST"] : new Vector4(1f, 1f, 0f, 0f); return new Vector2(v.x, v.y); }
            set { Vector4 v = GetVector("_MainTex_ST"); v.x = value.x; v.y = value.y; SetVector("_MainTex_ST", v); }
        }

        public bool HasProperty(string propertyName)
        {
            return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName) || vectors.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetInt(string propertyName, int value) { floats[propertyName] = value; }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return vectors.TryGetValue(propertyName, out v) ? v : new Vector4(1f, 1f, 0f, 0f); }
    }
}
