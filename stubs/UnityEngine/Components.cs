// Stand-in for Unity's built-in components and assets. Rendering and sound hold their values and
// draw or play nothing; there is no physics simulation: a Rigidbody moves by its velocity each fixed
// step, and Physics.Raycast tests rays against the bounds of active colliders (not one the ray
// starts inside, as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        /// <summary>
        /// Returns true for any non-empty array without decoding it, while Unity returns false when
        /// the bytes are not a PNG or JPG image.
        /// </summary>
        public bool LoadImage(byte[] bytes) { return bytes != null && bytes.Length > 0; }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture;
        public Material() { }
        public Material(Material source)
        {
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            mainTexture = source.mainTexture;
            name = source.name;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public float GetFloat(string property) { float f; return floats.TryGetValue(property, out f) ? f : 0; }
        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material materialValue;
        /// <summary>Each renderer gets its own material on first use, as Unity's instanced material.</summary>
        public Material material { get { return materialValue ?? (materialValue = new Material()); } set { materialValue = value; } }
        internal override void ResetClone()
        {
            if (materialValue != null) materialValue = new Material(materialValue);
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        /// <summary>The clip most recently cross-faded to.</summary>
        public string playing;
        public void CrossFade(string animation, float fadeLength = 0.3f) { playing = animation; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Sets isPlaying even with no clip, and it stays true until Stop or Pause. Unity's
        /// isPlaying is false without a clip and turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// No gravity or drag acts here, so velocity changes only when code sets it. Unity applies
        /// gravity to a non-kinematic body that uses it.
        /// </summary>
        public Vector3 velocity;
        public bool isKinematic;
    }

    /// <summary>A box of the transform's size (its lossy scale) around its position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class WheelCollider : Collider
    {
        /// <summary>Set by the host: no physics decides whether the wheel touches the ground.</summary>
        public bool isGrounded = true;
    }

    public class Collision { }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            var ray = new Ray(origin, direction);
            float best = maxDistance;
            bool hit = false;
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                foreach (Component component in go.components)
                {
                    var c = component as Collider;
                    float d;
                    if (c == null || c.destroyed || c.isTrigger || !go.activeInHierarchy || !c.bounds.IntersectRay(ray, out d) || d == 0 || d > best) continue;
                    best = d;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hit;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float nx = 2f * position.x / Screen.width - 1f, ny = 2f * position.y / Screen.height - 1f;
            float t = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            return new Ray(transform.position, transform.TransformDirection(new Vector3(nx * t * aspect, ny * t, 1)));
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minEmission, maxEmission;
    }
}
