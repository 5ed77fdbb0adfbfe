// Stand-in for Unity's rendering types (renderers, materials, shaders, textures, sprites, text mesh, particles, GUI).
// Nothing is drawn: every object keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);
    }

    public class Sprite : Object
    {
    }

    /// <summary>Keeps every property set by name; an unset one reads as its default.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
        }

        public void SetColor(string name, Color value) { _values[name] = value; }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }

        public Color GetColor(string name) { return Get<Color>(name); }
        public float GetFloat(string name) { return Get<float>(name); }

        private T Get<T>(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }
    }

    /// <summary>Immediate-mode GUI: keeps its settings, draws nothing.</summary>
    public static class GUI
    {
        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class SortingLayer
    {
        private static readonly List<string> _names = new List<string> { "Default" };

        /// <summary>Ids are handed out by name on first use; "Default" is 0.</summary>
        public static int NameToID(string name)
        {
            int id = _names.IndexOf(name);
            if (id < 0)
            {
                _names.Add(name);
                id = _names.Count - 1;
            }
            return id;
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }

        /// <summary>Nothing is drawn, so every renderer counts as seen by a camera.</summary>
        public bool isVisible
        {
            get { return true; }
        }

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material((Shader)null)); }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class ParticleSystem : Component
    {
        public TriggerModule trigger
        {
            get { return new TriggerModule(); }
        }

        public void Play() { }
        public void Stop() { }
        public void Clear() { }

        public struct TriggerModule
        {
            public void SetCollider(int index, Component collider) { }
        }
    }
}
