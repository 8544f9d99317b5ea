// Stand-in for the engine's built-in components (UnityEngine: Camera, colliders and Physics.Raycast,
// renderers, Animator, AudioSource, CanvasGroup) and its assets (Sprite, AudioClip, Material).
// Nothing is drawn or played: each keeps what was asked of it for the host to show or prints it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Orthographic, looking along +z, ten units high.
    /// </summary>
    public class Camera : Behaviour
    {
        private const float OrthographicSize = 5f;

        /// <summary>
        /// This does not check whether the Camera is enabled, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        private static float UnitsPerPixel => OrthographicSize * 2f / Screen.height;

        /// <summary>
        /// Always maps as an orthographic camera of size 5 looking along +z; camera rotation and
        /// any other projection are ignored.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            Vector3 p = transform.position;
            var origin = new Vector3(p.x + (screenPoint.x - Screen.width / 2f) * UnitsPerPixel, p.y + (screenPoint.y - Screen.height / 2f) * UnitsPerPixel, p.z);
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        internal float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active box that the ray passes through within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            // Only BoxColliders are tested, as boxes aligned with the axes. Their transform's
            // rotation and scale are ignored, unlike Unity, which applies both.
            foreach (BoxCollider box in Engine.Components.OfType<BoxCollider>().Where(b => b.gameObject.activeInHierarchy))
            {
                Vector3 c = box.transform.position + box.center;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool misses = false;
                void Slab(float origin, float direction, float centre, float half)
                {
                    if (direction == 0f)
                    {
                        misses |= origin < centre - half || origin > centre + half;
                        return;
                    }
                    float t1 = (centre - half - origin) / direction, t2 = (centre + half - origin) / direction;
                    near = Mathf.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, Mathf.Max(t1, t2));
                }
                Slab(ray.origin.x, ray.direction.x, c.x, box.size.x / 2f);
                Slab(ray.origin.y, ray.direction.y, c.y, box.size.y / 2f);
                Slab(ray.origin.z, ray.direction.z, c.z, box.size.z / 2f);
                float distance = Mathf.Max(near, 0f);
                if (misses || near > far || far < 0f || distance > maxDistance) continue;
                if (!found || distance < hitInfo.distance) hitInfo = new RaycastHit { collider = box, distance = distance };
                found = true;
            }
            return found;
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        /// <summary>
        /// A material of this renderer's own, made on first use.
        /// </summary>
        public Material material => _material ??= new Material();

        internal override string Describe() => _material == null ? null : $"material {_material.color}";
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;

        internal override string Describe() => string.Join(", ", new[] { $"sprite {color}", base.Describe() }.Where(s => s != null));
    }

    public class Animator : Behaviour
    {
        private readonly SortedDictionary<string, bool> _bools = new SortedDictionary<string, bool>();

        public string CurrentState { get; private set; } = "idle";

        public void Play(string stateName) => CurrentState = stateName;

        public void SetBool(string name, bool value) => _bools[name] = value;

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;

        internal override string Describe() =>
            $"animator {CurrentState}" + string.Concat(_bools.Select(p => $" {p.Key}={p.Value.ToString().ToLowerInvariant()}"));
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;

        public void PlayOneShot(AudioClip clip) => Debug.Log($"[sound] {clip.name}");
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;

        internal override string Describe() => "alpha " + alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
    }
}
