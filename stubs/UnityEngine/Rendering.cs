// Stand-in for the Unity engine (not the real engine): cameras, raycasts, meshes, materials,
// renderers, animation, audio and gizmos; no pixels are drawn, the renderer's part is to call back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPostRender;

        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        private float HalfHeight => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        private float Aspect => pixelWidth / (float)pixelHeight;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var direction = transform.rotation * new Vector3(
                (2f * pos.x / pixelWidth - 1f) * HalfHeight * Aspect, (2f * pos.y / pixelHeight - 1f) * HalfHeight, 1f);
            return new Ray(transform.position, direction);
        }

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / (local.z * HalfHeight * Aspect) + 1f) * 0.5f * pixelWidth,
                (local.y / (local.z * HalfHeight) + 1f) * 0.5f * pixelHeight, local.z);
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object along the ray, within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool any = false;
            foreach (var collider in Engine.SceneComponents().OfType<Collider>().Where(c => c.isActiveAndEnabled))
            {
                if (collider.Raycast(ray, out float distance) && distance <= maxDistance && (!any || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
                    any = true;
                }
            }
            return any;
        }
    }

    public class Collider : Behaviour
    {
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>Hits the box of the mesh's bounds, in this transform's space.</summary>
        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            if (sharedMesh == null) return false;
            var inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - transform.position), d = inverse * ray.direction;
            // Only the box of the mesh's bounds is tested here. Unity's MeshCollider hits the
            // mesh's triangles, so a ray through an empty corner of the box counts as a hit in
            // this stub but not in Unity.
            Vector3 min = sharedMesh.bounds.min, max = sharedMesh.bounds.max;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub makes a Shader for any name, while Unity's Shader.Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        /// <summary>
        /// The shader argument is ignored and nothing of it is kept. In Unity the new material uses
        /// that shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Behaviour
    {
        private bool instanced;

        public Material sharedMaterial { get; set; }

        /// <summary>The first use makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float length) { this.length = length; }
        public float length { get; }
    }

    /// <summary>Each clip of the controller is a state of its name; the first is the default one.</summary>
    public class Animator : Behaviour
    {
        private string state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// The state changes at once and is matched to a clip of the same name. In Unity, Play
        /// takes effect at the animator's next update and plays a state of the controller's state
        /// machine, whose name need not match a clip's.
        /// </summary>
        public void Play(string stateName) => state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clips = runtimeAnimatorController?.animationClips ?? new AnimationClip[0];
            var clip = state == null ? clips.FirstOrDefault() : clips.FirstOrDefault(c => c.name == state);
            return new AnimatorStateInfo(clip?.length ?? 0f);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent = 0, float outTangent = 0)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] frames;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])frames.Clone();
            set => frames = value.OrderBy(k => k.time).ToArray();
        }

        public int length => frames.Length;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        /// <summary>Hermite between the keys around time; held at the first and last key outside them.</summary>
        public float Evaluate(float time)
        {
            if (frames.Length == 0) return 0;
            if (time <= frames[0].time) return frames[0].value;
            if (time >= frames[frames.Length - 1].time) return frames[frames.Length - 1].value;
            int i = 0;
            while (time > frames[i + 1].time) i++;
            Keyframe a = frames[i], b = frames[i + 1];
            float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public class ParticleSystem : Component { }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from here on, even with no clip. In Unity it turns false when a
        /// clip that does not loop ends, and Play without a clip plays nothing.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioListener : Behaviour { }

    /// <summary>The lines drawn in the last gizmo pass (Engine.DrawGizmos), with their colours.</summary>
    public static class Gizmos
    {
        public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
    }
}
