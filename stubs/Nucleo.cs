// Stand-in for Unity, written for this project: objects, components, transforms and the frame loop that the host
// (ejemplo/) runs. Only what the scripts, ThirdPersonController and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object o) => Engine.destroying.Add(o);

        // Clones the whole hierarchy; references inside the clone point at the clone's own objects.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone(original, parent, map);
            foreach (var copy in map.Values)
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(copy) is Object o && map.TryGetValue(o, out var mapped))
                            field.SetValue(copy, mapped);
            return clone;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, while Unity's Instantiate adds "(Clone)" to the
            // root's name.
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            clone.SetActive(original.activeSelf);
            clone.components.Clear();
            foreach (var c in original.components)
                clone.components.Add((Component)(map[c] = c.Copy(clone)));
            map[original] = clone;
            clone.transform.children = new List<Transform>();
            clone.transform.SetParent(parent, false);
            foreach (var child in original.transform.children)
                Clone(child.gameObject, clone.transform, map);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Skips inactive objects, as Unity does by default.
        public T[] GetComponentsInChildren<T>()
        {
            if (!active) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// A message that no script receives is dropped silently in this stub; Unity's default
        /// SendMessage logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToArray())
                script.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        internal Component Copy(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        // The engine's own work for the component, once a frame in the physics step.
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        // A message is any method of that name and arity; an exception in it is logged and the frame goes on.
        internal void Call(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || method.GetParameters().Length != args.Length) return;
            try { method.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    // Rotation is kept but not applied to children.
    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                var offset = value - parent.position;
                var scale = parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }
    }

    // The loop the host calls once a frame, and the scene it runs.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Clear()
        {
            objects.Clear();
            destroying.Clear();
            touching.Clear();
            Time.time = 0;
        }

        public static void Frame()
        {
            Send("Start");
            // FixedUpdate runs exactly once a frame here, with deltaTime fixed at 1/60; Unity runs
            // it zero or more times a frame on its own fixed timestep.
            Send("FixedUpdate");
            Step();
            Send("Update");
            Send("LateUpdate");
            // Only GameObjects are removed here; a component passed to Destroy stays in place,
            // while Unity removes it.
            foreach (var o in destroying.OfType<GameObject>().ToArray())
                Remove(o);
            destroying.Clear();
            Time.time += Time.deltaTime;
        }

        // Start goes once to scripts not yet started; every other message only to started ones.
        static void Send(string message)
        {
            foreach (var o in objects.ToArray())
                foreach (var script in o.components.OfType<MonoBehaviour>().ToArray())
                    if (script.isActiveAndEnabled && !script.destroyed && script.started == (message != "Start"))
                    {
                        script.started = true;
                        script.Call(message);
                    }
        }

        // Rigidbodies, cameras and directors do their work; then triggers that begin to overlap are told, both sides.
        static void Step()
        {
            foreach (var c in objects.ToArray().SelectMany(o => o.components.ToArray()))
                c.Tick();
            var colliders = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (!(pair.Item1.isTrigger || pair.Item2.isTrigger) || !pair.Item1.Overlaps(pair.Item2)) continue;
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    // Only the start of an overlap is reported in this stub; Unity also sends
                    // OnTriggerStay and OnTriggerExit.
                    pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2);
                    pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1);
                }
            touching = now;
        }

        internal static IEnumerable<Collider> Colliders() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

        static void Remove(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
            foreach (var child in o.transform.children.ToArray())
                Remove(child.gameObject);
            o.transform.SetParent(null, false);
        }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// In this stub Quit only raises quitting and returns, while Unity's player shuts down
        /// after it.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SerializeField : Attribute { }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Any name is stored here, while Unity's Animator warns about a parameter its controller
        /// lacks.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Behaviour
    {
        /// <summary>
        /// This is a plain field, so reading it gives the assigned Material itself; Unity's getter
        /// makes and returns a copy for each renderer.
        /// </summary>
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }
}
