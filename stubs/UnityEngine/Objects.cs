// Stand-in for the Unity engine: the object model (objects, game objects, components, transforms).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public enum HideFlags { None, HideAndDontSave }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool destroyed;

        /// <summary>
        /// False for null and for destroyed objects.
        /// </summary>
        public static implicit operator bool(Object obj) { return (object)obj != null && !obj.destroyed; }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Player.Active<T>().FirstOrDefault();
        }

        /// <summary>
        /// Clones a GameObject with copies of its components and children; in play mode the clone
        /// is awoken at once.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The cast throws for a Component. Unity accepts one and clones its whole game object.
            GameObject clone = ((GameObject)original).Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (Application.isPlaying) { Player.Awake(clone.Behaviours()); }
            return clone;
        }

        public static void DestroyImmediate(Object obj)
        {
            obj.destroyed = true;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Player.scene.Remove(go);
                if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
                foreach (Transform child in go.transform.children.ToArray()) { DestroyImmediate(child.gameObject); }
            }
            Component component = obj as Component;
            if (component != null) { component.gameObject.components.Remove(component); }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Player.scene.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            // Reactivating calls nothing here. Unity calls OnEnable when an object becomes active
            // again.
            if (wasActive && !value) { Disable(); }
        }

        void Disable()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>()) { Player.Call(behaviour, "OnDisable"); }
            foreach (Transform child in transform.children.Where(t => t.gameObject.active)) { child.gameObject.Disable(); }
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>
        /// Adds what [RequireComponent] names first, when it is not there yet.
        /// </summary>
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in require.types.Where(t => !components.Any(t.IsInstanceOfType))) { AddComponent(required); }
            }
            // Unity runs Awake on a new MonoBehaviour at once in play mode. Nothing is called
            // here.
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            return components.OfType<MonoBehaviour>().Concat(transform.children.SelectMany(t => t.gameObject.Behaviours()));
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name + (parent == null ? "(Clone)" : ""));
            clone.active = active;
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            // MemberwiseClone copies fields shallowly, so a reference to the original's own
            // objects still points at the original. Unity remaps such references into the clone.
            foreach (Component component in components.Skip(1)) { clone.Attach(component.Copy()); }
            foreach (Transform child in transform.children) { child.gameObject.Clone(clone.transform); }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }

        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    /// <summary>
    /// Local position, rotation and scale; world values go through the parents, scale included.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform() { }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (parentTransform != null) { parentTransform.children.Remove(this); }
                parentTransform = value;
                if (value != null) { value.children.Add(this); }
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        Vector3 ToParent(Vector3 p)
        {
            return localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
        }

        Vector3 TransformPoint(Vector3 p)
        {
            p = ToParent(p);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null) { p = parentTransform.InverseTransformPoint(p); }
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
        public void LookAt(Transform target) { LookAt(target.position); }

        /// <summary>
        /// Local degrees.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }
}
