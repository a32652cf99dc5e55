// Stand-in for the Unity engine: rendering, animation, audio, particles, gizmos and physics. Nothing
// is drawn, posed or heard; each keeps the values it is handed so a run can read them back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// In Unity, an AnimationCurve with no keys evaluates to 0. Here it throws, because keys[0] is
    /// read.
    /// </summary>
    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return floats.GetValueOrDefault(propertyName); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { return colors.GetValueOrDefault(propertyName); }
    }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        /// <summary>
        /// The host's part: the material of the last Blit.
        /// </summary>
        public static Material lastMaterial;

        /// <summary>
        /// Copies nothing; as in Unity, a null material throws.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
            if (mat == null) { throw new ArgumentNullException("mat"); }
            lastMaterial = mat;
        }

        public static void Blit(RenderTexture source, RenderTexture dest) { lastMaterial = null; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static Color fogColor { get; set; }
    }

    public static class Screen
    {
        public static bool showCursor { get; set; } = true;
    }

    public class Light : Component
    {
        public Color color { get; set; }
    }

    public class Camera : Component
    {
        public float fieldOfView { get; set; } = 60;
        public float farClipPlane { get; set; } = 1000;

        /// <summary>
        /// z is the distance in front of the camera along its forward; x and y are for a square
        /// viewport.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * (float)Math.Tan(fieldOfView * Mathf.PI / 360.0f);
            return new Vector3(0.5f + local.x / (2 * halfHeight), 0.5f + local.y / (2 * halfHeight), local.z);
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; }
        public float emissionRate { get; set; }
        public float duration { get; set; }
    }

    public enum MeshTopology { Triangles }

    public class Mesh : Object
    {
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];

        public int[] triangles
        {
            get { return subMeshes.SelectMany(indices => indices).ToArray(); }
            set { subMeshes = new List<int[]> { value }; }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set { subMeshes = Enumerable.Range(0, value).Select(i => i < subMeshes.Count ? subMeshes[i] : new int[0]).ToList(); }
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { subMeshes[submesh] = indices; }
        public int[] GetIndices(int submesh) { return subMeshes[submesh]; }

        public void Clear()
        {
            vertices = new Vector3[0];
            colors = new Color[0];
            triangles = new int[0];
        }

        /// <summary>
        /// Nothing is rendered, so there are no normals or bounds to keep.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class MeshRenderer : Component { }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        readonly AnimationClip clip;

        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public float time { get; set; }

        public float normalizedTime
        {
            get { return time / clip.length; }
            set { time = value * clip.length; }
        }
    }

    /// <summary>
    /// Nothing is posed: Play, Sample and Stop leave the state's time as it was set.
    /// </summary>
    public class Animation : Component
    {
        readonly Dictionary<AnimationClip, AnimationState> states = new Dictionary<AnimationClip, AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                // Only the default clip has a state here. Unity also finds clips added with
                // AddClip.
                if (clip == null || clip.name != name) { return null; }
                if (!states.ContainsKey(clip)) { states[clip] = new AnimationState(clip); }
                return states[clip];
            }
        }

        public bool Play() { return clip != null; }
        public void Sample() { }
        public void Stop() { }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(key => key.time).ToArray(); }

        public int length { get { return keys.Length; } }

        /// <summary>
        /// Linear between keys, held outside them.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time <= keys[0].time) { return keys[0].value; }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// Player.Frame advances time while playing and stops it at the clip's end.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; internal set; }

        public void Play() { isPlaying = true; }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) { return; }
            time += deltaTime;
            if (time >= clip.length) { time = clip.length; isPlaying = false; }
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// The host's part: the points handed over this frame (line ends, sphere centres).
        /// </summary>
        public static readonly List<Vector3> drawn = new List<Vector3>();

        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(from); drawn.Add(to); }
        public static void DrawSphere(Vector3 center, float radius) { drawn.Add(center); }
        public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add(center); }
    }

    /// <summary>
    /// An axis-aligned box at its transform's position, its size scaled by the world scale.
    /// </summary>
    public class BoxCollider : Component
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        }

        /// <summary>
        /// The nearest hit on an active BoxCollider; a ray that starts inside a box does not hit it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            direction.Normalize();
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider box in Player.Active<BoxCollider>())
            {
                Vector3 center = box.transform.position, scale = box.transform.lossyScale;
                float[] o = { origin.x - center.x, origin.y - center.y, origin.z - center.z };
                float[] d = { direction.x, direction.y, direction.z };
                float[] half = { Math.Abs(box.size.x * scale.x) / 2, Math.Abs(box.size.y * scale.y) / 2, Math.Abs(box.size.z * scale.z) / 2 };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (d[axis] == 0)
                    {
                        if (Math.Abs(o[axis]) > half[axis]) { enter = float.NaN; }
                        continue;
                    }
                    float t0 = (-half[axis] - o[axis]) / d[axis], t1 = (half[axis] - o[axis]) / d[axis];
                    enter = Math.Max(enter, Math.Min(t0, t1));
                    exit = Math.Min(exit, Math.Max(t0, t1));
                }
                if (enter >= 0 && enter <= exit && enter <= maxDistance && enter < nearest) { nearest = enter; }
            }
            hitInfo = new RaycastHit();
            if (nearest == float.PositiveInfinity) { return false; }
            hitInfo.point = origin + direction * nearest;
            return true;
        }
    }
}
