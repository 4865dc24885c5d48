// Stand-ins for UnityEngine's asset types (Unity is not available here): Sprite, Texture, Texture2D, RenderTexture,
// Material, Shader, Mesh, AudioClip and TextAsset as blank, named placeholders that keep their state (art and sound are not rebuilt).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mip-chain flag are ignored; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // No pixels are kept: reading the screen and uploading to the GPU do nothing.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored; only the width and height are stored.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public Rendering.TextureDimension dimension { get; set; } = Rendering.TextureDimension.Tex2D;

        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        internal Shader() { }

        /// <summary>
        /// Any name gives a new shader carrying that name, whereas Unity returns null for a shader
        /// it cannot find; each call also makes a distinct object.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    // Keeps the properties set on it by name; "_Color" is the main color.
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        internal Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out float v) ? v : 0f;

        public void SetColor(string name, Color value) => _colors[name] = value;

        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public sealed class Mesh : Object
    {
        internal Mesh() { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        // Placeholders are silent: length 0 unless the loader says otherwise.
        public float length { get; internal set; }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            this.text = text ?? "";
        }

        public string text { get; }

        public byte[] bytes => Encoding.UTF8.GetBytes(text);

        public override string ToString() => text;
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension { Tex2D }
}
