// Stand-in for Unity's objects and components (UnityEngine): not the real engine.
// Instantiate copies an object tree as Unity's serialization would; see Engine.cs for the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        private static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Copy(original, null, position);
            Root(copy).transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Engine.destroys.Add((Time.time + t, obj));
        }

        private static GameObject Root(Object o) => o as GameObject ?? ((Component)o).gameObject;

        private static T Copy<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = Root(original), copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.live = true;
            foreach (var (from, to) in map)
                if (from is Component c && c is not Transform) CopyFields(c, (Component)to, map);
            copy.transform.parent = parent;
            if (position is Vector3 p) copy.transform.localPosition = p;
            Engine.Awaken(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Where(c => c is not Transform))
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        // Serialized fields (public or [SerializeField]) are copied; references into the tree point at the copy.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        private static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var e in l) list.Add(Map(e, map));
                    return list;
                default: return value;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool live;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            this.live = live;
            if (live) Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Engine.loading) Engine.Awaken(this);
        }

        internal Component Add(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = (T)Add(new T());
            if (!Engine.loading) Engine.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public bool CompareTag(string t) => tag == t;
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag => go.tag;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public bool CompareTag(string t) => go.CompareTag(t);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so turning it on or off sends no OnEnable or OnDisable, which Unity's
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Advance(this, routine);

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

        private IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => _parent;
            // localPosition is kept as it is, so the world position shifts with the new parent;
            // Unity's parent setter keeps the world position instead.
            set
            {
                _parent?.children.Remove(this);
                Engine.roots.Remove(go);
                _parent = value;
                value?.children.Add(this);
                bool live = value is null ? go.live : value.go.live;
                foreach (var g in go.Tree()) g.live = live;
                if (value is null && live) Engine.roots.Add(go);
            }
        }

        public Vector3 position
        {
            // World position is the sum of local positions up the chain, without the parents'
            // rotation and scale that Unity applies.
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;
    }

    // The speaker: each sound is printed by the name of its clip.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Engine.Print($"sound {clip?.name}");
    }

    /// <summary>
    /// Only stores parameters: no animation plays and a trigger stays set, whereas Unity's state
    /// machine consumes triggers in its transitions.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> parameters = new();
        /// <summary>
        /// Uses .NET's string hash, which can change from one run to the next, unlike Unity's fixed
        /// hash; ids stay consistent within a run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => parameters[id] = true;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => parameters.GetValueOrDefault(StringToHash(name));
    }
}
