// Stand-in for Unity's Material and Shader: property values kept by name, nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A material knows the property names its shader declares (HasProperty answers for those
    /// only) and keeps every value set on it by name.
    /// </summary>
    public class Material : Object
    {
        private Shader m_Shader;
        private HashSet<string> m_Declared = new HashSet<string>(StringComparer.Ordinal);
        private Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.Ordinal);

        /// <summary>A copy of source: shader, declared properties and values.</summary>
        public Material(Material source)
        {
            if (ReferenceEquals(source, null))
                throw new ArgumentNullException(nameof(source));
            name = source.name;
            CopyFrom(source);
        }

        /// <summary>Host factory: a material whose shader declares exactly these properties.</summary>
        internal Material(string name, params string[] propertyNames)
        {
            this.name = name;
            foreach (string property in propertyNames ?? new string[0])
                m_Declared.Add(property);
        }

        internal Material(Shader shader, params string[] propertyNames) : this(shader ? shader.name : "Material", propertyNames)
        {
            m_Shader = shader;
        }

        /// <summary>Changing the shader keeps the declared properties and values.</summary>
        public Shader shader
        {
            internal get { return m_Shader; }
            set { m_Shader = value; }
        }

        public bool HasProperty(string name)
        {
            return name != null && m_Declared.Contains(name);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public void SetInt(string name, int value)
        {
            // Unity keeps integers as floats too.
            Set(name, (float)value);
        }

        public void SetColor(string name, Color value)
        {
            Set(name, value);
        }

        public void SetTexture(string name, Texture value)
        {
            Set(name, value);
        }

        /// <summary>The colour set under name, else (0,0,0,0).</summary>
        public Color GetColor(string name)
        {
            return Get(name) is Color color ? color : new Color(0f, 0f, 0f, 0f);
        }

        internal float GetFloat(string name)
        {
            return Get(name) is float value ? value : 0f;
        }

        /// <summary>Names of the properties that were given a value (host read-back).</summary>
        internal IEnumerable<string> propertiesSet
        {
            get { return m_Values.Keys; }
        }

        private void Set(string name, object value)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            m_Values[name] = value;
        }

        private object Get(string name)
        {
            return name != null && m_Values.TryGetValue(name, out object value) ? value : null;
        }

        private void CopyFrom(Material source)
        {
            m_Shader = source.m_Shader;
            m_Declared = new HashSet<string>(source.m_Declared, StringComparer.Ordinal);
            m_Values = new Dictionary<string, object>(source.m_Values, StringComparer.Ordinal);
        }

        internal override Object CloneObject()
        {
            Material copy = (Material)base.CloneObject();
            copy.CopyFrom(this);
            return copy;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>(StringComparer.Ordinal);

        static Shader()
        {
            EngineLoop.Resetting += () => s_Shaders.Clear();
        }

        internal Shader(string name)
        {
            this.name = name;
        }

        /// <summary>The shader of that name (one instance per name, made on first request).</summary>
        internal static Shader Find(string name)
        {
            if (name == null)
                return null;
            if (!s_Shaders.TryGetValue(name, out Shader shader) || !shader)
                s_Shaders[name] = shader = new Shader(name);
            return shader;
        }
    }
}
