// Stand-in for Unity's built-in components and assets that src/ touches: renderers and
// materials, textures, sprites and fonts, 2D colliders and bodies, Animator, CanvasGroup.
// Nothing is drawn or simulated; each keeps the state the game sets, and the drawing calls
// record what was asked.
namespace UnityEngine
{
    public class Material : Object { }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        // A sprite showing the texture (the rect and pivot only matter to drawing).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite() { texture = texture };
        }
    }

    public class Font : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Collider2D : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public class Animator : Behaviour
    {
        // The state the last Play asked for.
        public string LastPlayed { get; private set; }

        public void Play(string stateName) { LastPlayed = stateName; }
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }
}
