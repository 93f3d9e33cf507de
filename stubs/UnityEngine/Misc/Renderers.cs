// Stand-in for the engine's renderers and other drawn components (Renderer, MeshRenderer, SpriteRenderer,
// TextMesh, ParticleSystem). Nothing is drawn: they keep the state the game sets and reads back.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;

        // The engine hands each renderer its own material on first use.
        public Material material
        {
            get
            {
                if (mat == null)
                    mat = new Material { name = name + " (Instance)" };
                return mat;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component { }
}
