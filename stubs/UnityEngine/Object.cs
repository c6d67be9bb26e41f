// Stand-in for the Unity API (Object, GameObject, Component, Behaviour, Transform), not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        // Destroy takes effect at the end of the frame; DestroyImmediate at once.
        public static void Destroy(Object obj)
        {
            if ((object)obj != null) Engine.toDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        // Copies the original's whole hierarchy into the scene, then wakes the copy if it is active.
        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Only a GameObject or a component can be instantiated: " + original);
            var map = new Dictionary<int, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, null, map, pairs);
            Func<Object, Object> remap = o => (object)o != null && map.TryGetValue(o.id, out var copy) ? copy : o;
            foreach (var pair in pairs) pair.Value.CopyFrom(pair.Key, remap);
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
            Engine.Awaken(root);
            return map[original.id];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<int, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            // Every copy keeps its source's name here, while Unity appends "(Clone)" to the name
            // of the instantiated root.
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.activeSelf = source.activeSelf;
            map[source.id] = copy;
            map[source.transform.id] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            if (parent != null) copy.transform.Attach(parent);
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component.id] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(component, clone));
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefabRoot;

        /// <summary>
        /// This is a plain field that stores any string, while Unity's tag property throws for a
        /// tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Not a prefab part (under a root made by Engine.CreatePrefab) and not destroyed.
        internal bool InScene => !destroyed && !transform.root.gameObject.prefabRoot;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
        }

        /// <summary>
        /// Activation only sends Awake here. Unity also sends OnEnable on activation and OnDisable
        /// on deactivation.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Awaken(this);
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (!component.destroyed && component is T found) return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour) Engine.Awaken(this);
            return component;
        }

        // By name, or by a path "a/b" (a leading "/" anchors it at a root); active scene objects only.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.objects)
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag simply matches nothing here, giving an empty array or null, where
            // Unity throws for it.
            return Engine.objects.Where(g => g.tag == tag && g.InScene && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set
            {
                if (gameObject != null) gameObject.name = value;
                else base.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Instantiate: take over the original's state; remap turns references into the original's
        // hierarchy into the copy's objects.
        internal virtual void CopyFrom(Component original, Func<Object, Object> remap)
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            enabled = ((Behaviour)original).enabled;
        }
    }

    // World position = parent position + parent lossy scale * local position; rotation is only stored.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        internal Transform()
        {
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Vector3 lossyScale =>
            parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            // Unlike Unity, the parent's rotation does not turn the local position. The rotation
            // is stored as set rather than composed with the parent's.
            get => parentTransform == null
                ? localPosition
                : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set => localPosition = parentTransform == null
                ? value
                : Divide(value - parentTransform.position, parentTransform.lossyScale);
        }

        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // worldPositionStays keeps the world position and scale; otherwise the local values stay.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Attach(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            Engine.Awaken(gameObject);
        }

        internal void Attach(Transform parent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // By child name or a path "a/b" below this transform, inactive children included.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }
}
