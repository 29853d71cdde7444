// Stand-in for the Unity engine: the built-in components that the game's scripts use. Not Unity
// itself: nothing is drawn, a Sprite is a blank placeholder with a name, and colliders are circles.
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public bool flipX;
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    /// <summary>An orthographic camera over a screen of pixelWidth by pixelHeight.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1200;
        public int pixelHeight = 600;

        /// <summary>The enabled Camera on the object tagged MainCamera.</summary>
        public static Camera main => Scene.Live().Where(o => o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unit, c.y + (position.y - pixelHeight / 2f) * unit, c.z + position.z);
        }
    }
}
