// Stand-in for the engine's art and sound assets: Texture, Texture2D, Sprite, Material, AudioClip and
// AnimationClip. Nothing is decoded or drawn; placeholders are blank, 16x16 textures, clips last 1 second
// (an animation clip's length may be set).
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; set; } = 16;
        public int height { get; set; } = 16;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        // Blank (clear): no image is decoded here, and pixels set are never read back.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[blockWidth * blockHeight]; }

        public void SetPixels(Color[] colors) { }

        // The screen is not drawn here, so reading it gives nothing.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        // A PNG signature only: there is no image to encode.
        public byte[] EncodeToPNG() { return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }; }
    }

    public class Sprite : Object
    {
        Texture2D tex;

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                    tex = new Texture2D { name = name };
                return tex;
            }
        }

        public Rect rect { get { return new Rect(0f, 0f, texture.width, texture.height); } }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public void SetTexture(string propertyName, Texture texture)
        {
            if (propertyName == "_MainTex")
                mainTexture = texture;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; } = 1f;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode = WrapMode.Default;
        internal readonly System.Collections.Generic.List<AnimationEvent> events = new System.Collections.Generic.List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    // A clip's event: when a playing state passes its time, the animated object gets the message functionName.
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }
}
