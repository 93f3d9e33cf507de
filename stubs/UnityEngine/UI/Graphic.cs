// Stand-in for UnityEngine.UI's drawn elements: Graphic (color; enabled comes from Behaviour), Image
// (sprite, overrideSprite) and Text (text, preferredWidth). Nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        Sprite overridden;

        public Sprite sprite;

        // The sprite shown: the override when set, else sprite.
        public Sprite overrideSprite
        {
            get { return overridden != null ? overridden : sprite; }
            set { overridden = value; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";

        // No font is laid out here: every character counts as 7 pixels wide.
        public float preferredWidth { get { return (text ?? "").Length * 7f; } }
    }
}
