// Stand-in for UnityEngine's art assets: blank placeholders that keep their values (no pixels, no sound).
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }

        byte[] _image;

        /// <summary>Keeps the image file's bytes as they are (nothing is decoded).</summary>
        public bool LoadImage(byte[] data) { _image = data; return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return _image; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public sealed class Sprite : Object { }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { }
        public readonly System.Collections.Generic.Dictionary<string, float> Floats = new System.Collections.Generic.Dictionary<string, float>();
        public void SetFloat(string name, float value) { Floats[name] = value; }
    }

    public class Font : Object { }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }
}
