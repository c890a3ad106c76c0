// Engine stand-in: camera, rendering, animation, audio, particles and 2D physics state. Nothing is
// drawn, heard or simulated: each keeps the state the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class Material { public Vector2 mainTextureOffset; }

    public class Renderer : Component
    {
        Material shared;
        public Material material { get { return shared ?? (shared = new Material()); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;

        public Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
                for (Transform t = transform; t != null; t = t.parent)
                    size = new Vector3(size.x * Mathf.Abs(t.localScale.x), size.y * Mathf.Abs(t.localScale.y), 0);
                return new Bounds(size);
            }
        }
    }

    public enum AnimatorUpdateMode { UnscaledTime }
    public enum AnimatorCullingMode { CullCompletely }

    // Records what the scripts ask it to play; nothing animates.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public AnimatorCullingMode cullingMode;
        internal readonly List<string> played = new List<string>();

        public void SetTrigger(string name) { played.Add(name); }
        public void Play(int stateNameHash) { played.Add("Play"); }
        public void Play(int stateNameHash, int layer) { played.Add("Play"); }
    }

    // Plays for the clip's length in real time, or for ever while it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); } }
        public void Play() { playing = true; startedAt = Time.unscaledTime; }
    }

    // Emits from its first frame in the scene for duration seconds of game time.
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startedAt;

        internal override void OnAwake() { startedAt = Time.time; }
        public bool isPlaying { get { return Time.time < startedAt + duration; } }
        public int particleCount { get { return isPlaying ? 1 : 0; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class TargetJoint2D : Behaviour { public Vector2 target; }
}
