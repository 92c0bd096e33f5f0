// Stand-in for Unity's Material and Shader (UnityEngine): named shader properties kept in a table; no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Renderer m_Owner; // the renderer whose .material made this instance

        public Material(Shader shader) { }

        public Material(Material source)
        {
            if (source == null) return;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return m_Props.TryGetValue(key, out v) ? (T)v : fallback;
        }

        private void Set(string key, object value) { m_Props[key] = value; }

        /// <summary>A color never set reads as white, the default of the common shaders' color properties.</summary>
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetColor(string propertyName, Color color) { Set(propertyName, color); }
        public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { Set(propertyName + "|offset", offset); }
        public void SetTextureScale(string propertyName, Vector2 scale) { Set(propertyName + "|scale", scale); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { Set("_MainTex", value); } }
        public Vector2 mainTextureOffset
        {
            get { return Get("_MainTex|offset", Vector2.zero); }
            set { SetTextureOffset("_MainTex", value); }
        }
    }

    public class Shader : Object
    {
        /// <summary>There are no shader assets: every name finds a shader of that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
