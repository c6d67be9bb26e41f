// Stand-in for the Unity API (MonoBehaviour, coroutines, frame loop; Engine is the stand-in's own host class), not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Runs to the first yield now; `yield return null` resumes next frame, an AsyncOperation when done.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (Engine.Advance(coroutine)) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        // What Unity serializes: public or [SerializeField] fields (inherited too), not [NonSerialized],
        // static or readonly, of primitive, enum, string, stand-in struct, Object, or array/List of those.
        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            foreach (var field in SerializedFields(GetType()))
                field.SetValue(this, CopyValue(field.GetValue(original), remap));
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Scalar(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Scalar(t.GetGenericArguments()[0]);
            return Scalar(t);
        }

        static bool Scalar(Type t)
        {
            // Unlike Unity, a field whose type is a user-defined serializable class or struct is
            // left out. The copy keeps whatever value the new instance was constructed with.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static object CopyValue(object value, Func<Object, Object> remap)
        {
            switch (value)
            {
                case Object o:
                    return remap(o);
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), remap), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, remap));
                    return newList;
                default:
                    return value;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;

        internal Coroutine()
        {
        }
    }

    /// <summary>
    /// The stand-in's own class (not Unity API): the host registers scenes and prefabs, steps frames
    /// and passes on input through it.
    /// </summary>
    public static class Engine
    {
        public static float FrameTime = 0.02f;
        public static string ResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
        public static string SceneName { get; private set; }
        // Animation events of the clips: state name -> method sent when that state is played.
        public static readonly Dictionary<string, string> AnimationEvents = new Dictionary<string, string>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, List<GameObject>> prefabs = new Dictionary<string, List<GameObject>>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static HashSet<long> touching = new HashSet<long>();
        internal static string pendingScene;
        internal static AsyncOperation loading;
        static int frame;
        static Vector3? pendingTap;
        static readonly List<KeyCode> pendingKeys = new List<KeyCode>();

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static bool HasScene(string name)
        {
            return scenes.ContainsKey(name);
        }

        public static void RegisterPrefab(string folder, GameObject prefab)
        {
            if (!prefabs.TryGetValue(folder, out var list)) prefabs[folder] = list = new List<GameObject>();
            list.Add(prefab);
        }

        // A root outside the scene: it and everything under it never get Awake/Start/Update or Find.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { prefabRoot = true };
        }

        // An inspector binding of a button: a copy of its object calls the copy's own component.
        public static void Bind(Button button, UnityAction call)
        {
            button.onClick.persistent.Add(call);
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("No scene registered under the name " + name);
            Clear();
            SceneName = name;
            build();
        }

        public static List<GameObject> Objects()
        {
            return objects.Where(g => g.InScene).ToList();
        }

        public static void Tap(Vector3 world)
        {
            pendingTap = world;
        }

        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        public static void Reset()
        {
            Clear();
            SceneName = null;
            frame = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Time.deltaTime = FrameTime;
            pendingTap = null;
            pendingKeys.Clear();
            Input.Set(null, new KeyCode[0]);
            Input.mousePosition = Vector3.zero;
            EventSystem.current = new EventSystem();
            Resources.cache.Clear();
        }

        static void Clear()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            touching.Clear();
            prefabs.Clear();
            pendingScene = null;
            if (loading != null)
            {
                loading.isDone = true;
                loading.progress = 1;
                loading = null;
            }
        }

        public static void Run(float seconds)
        {
            for (float elapsed = 0; elapsed + 1e-6f < seconds; elapsed += FrameTime) Step();
        }

        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Input.Set(pendingTap, pendingKeys);
            pendingTap = null;
            pendingKeys.Clear();

            // Awake, Start and Update are the only lifecycle messages this stub sends. Unlike
            // Unity, OnEnable, OnDisable, LateUpdate, FixedUpdate and OnDestroy are never called.
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || b.started || !b.isActiveAndEnabled || !b.gameObject.InScene) continue;
                b.started = true;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                Send(b, "Start");
            }
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled && b.gameObject.InScene) Send(b, "Update");
            }
            Triggers();
            foreach (var c in coroutines.ToArray())
            {
                bool running = c.owner && c.owner.gameObject.activeInHierarchy;
                // Only an AsyncOperation is waited on here. Any other yielded value, including
                // WaitForSeconds or a nested Coroutine, resumes on the next frame, whereas Unity
                // waits out the time or the inner coroutine.
                if (running && (c.frame == frame || (c.routine.Current is AsyncOperation op && !op.isDone))) continue;
                if (!running || !Advance(c)) coroutines.Remove(c);
            }
            if (loading != null)
            {
                if (loading.ticks < 9) loading.progress = ++loading.ticks / 10f;
                if (loading.ticks >= 9 && loading.allowSceneActivation && pendingScene == null) pendingScene = loading.sceneName;
            }

            var destroying = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var o in destroying) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null) LoadScene(pendingScene);

            Time.time += FrameTime * Time.timeScale;
            Input.Set(null, new KeyCode[0]);
        }

        // Button.onClick; Toggle (in a group it turns on); OnMouseUp; IPointerClickHandler.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.GetComponents<Behaviour>())
            {
                try
                {
                    if (c is Button button && button.enabled) button.onClick.Invoke();
                    if (c is Toggle toggle && toggle.enabled) toggle.isOn = toggle.group != null || !toggle.isOn;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (var b in go.GetComponents<MonoBehaviour>()) Send(b, "OnMouseUp");
            foreach (var handler in go.GetComponents<IPointerClickHandler>())
            {
                try
                {
                    handler.OnPointerClick(new PointerEventData(EventSystem.current));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Awake for the not yet woken behaviours of an active scene object and its active children.
        internal static void Awaken(GameObject go)
        {
            if (go.InScene && go.activeInHierarchy) AwakenTree(go);
        }

        static void AwakenTree(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (var child in go.transform.children.ToArray()) AwakenTree(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.Attach(null);
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is ignored silently here, while Unity refuses it with an
                // error.
                if (c is Transform) return;
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        internal static bool Advance(Coroutine c)
        {
            c.frame = frame;
            try
            {
                return c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        // OnTriggerEnter2D to both sides when two active colliders first come within their radii (x, y).
        static void Triggers()
        {
            var colliders = new List<Collider2D>();
            foreach (var go in objects)
            {
                if (go.InScene && go.activeInHierarchy)
                    colliders.AddRange(go.GetComponents<Collider2D>().Where(c => c.enabled));
            }
            var now = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    float dx = pa.x - pb.x, dy = pa.y - pb.y;
                    // Unlike Unity, this is a circle test on the radii alone, with no Rigidbody2D
                    // or isTrigger needed. No OnTriggerStay2D or OnTriggerExit2D is ever sent.
                    if (Math.Sqrt(dx * dx + dy * dy) > a.radius + b.radius) continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    foreach (var m in a.gameObject.GetComponents<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", b);
                    foreach (var m in b.gameObject.GetComponents<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", a);
                }
            }
            touching = now;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a message method (any visibility, declared on the type or a base) if there is one;
        // an exception is logged, as Unity does, and the loop goes on.
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[(type, name)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
