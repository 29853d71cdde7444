// Stand-in for the Unity engine: objects, components and coroutines as the game's scripts use
// them. Not Unity itself; written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the whole hierarchy. Public fields are copied, arrays and [Serializable] classes
        /// deep; references into the cloned hierarchy point at the clone's own parts.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = original.CloneTree(null, map);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            if (Scene.playing)
            {
                foreach (var mb in clone.transform.GetComponentsInChildren<MonoBehaviour>(true)) Scene.Wake(mb);
            }
            return clone;
        }

        /// <summary>Takes effect at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(GameObject obj, float t = 0f) => Scene.destroys.Add((obj, Scene.now + t));

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                f.SetValue(to, Copy(f.GetValue(from), map));
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var own) ? own : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
                return copy;
            }
            Type type = value?.GetType();
            if (type == null || !type.IsClass || type == typeof(string) || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object instance = Activator.CreateInstance(type);
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }

        /// <summary>Joins the open scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Scene.objects.Add(this);
        }

        internal bool inScene => !destroyed && !transform.root.gameObject.asset;

        public static GameObject Find(string name) => Scene.Live().FirstOrDefault(o => o.name == name);
        public static GameObject FindWithTag(string tag) => Scene.Live().FirstOrDefault(o => o.CompareTag(tag));

        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>
        /// Adds the RequireComponent types first and leaves null public arrays empty, as the
        /// serializer does. Before play it calls Reset, as the editor's Add Component does; during
        /// play the script wakes at once.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
            if (c is MonoBehaviour mb)
            {
                if (!Scene.playing) Scene.Call(mb, "Reset");
                else if (inScene) Scene.Wake(mb);
            }
            return c;
        }

        /// <summary>Calls the method of that name on each script of the object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) Scene.Call(mb, methodName, value);
        }

        internal void Collect<T>(List<T> list)
        {
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children) child.gameObject.Collect(list);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer };
            map[this] = copy;
            map[transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var own = (Component)Activator.CreateInstance(c.GetType());
                own.gameObject = copy;
                copy.components.Add(own);
                map[c] = own;
            }
            foreach (var child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        /// <summary>Its own object first, then the children depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            gameObject.Collect(list);
            return list.ToArray();
        }
    }

    /// <summary>Position and rotation in world space through the parent chain; no scale.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Transform parent { get; private set; }

        internal Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = pos;
            rotation = rot;
        }

        /// <summary>True for itself too.</summary>
        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parent)
            {
                if (t == other) return true;
            }
            return false;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.Stop();

        /// <summary>This script's own coroutines only.</summary>
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        int frame;
        double until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// null resumes next frame, WaitForSeconds once that much game time has passed, a
        /// Coroutine once that one has finished.
        /// </summary>
        internal bool ready => wait is Coroutine c ? c.done : frame < Scene.frame && Scene.now >= until;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    Stop();
                    return;
                }
            }
            catch (Exception e)
            {
                Scene.LogException(e);
                Stop();
                return;
            }
            wait = routine.Current;
            frame = Scene.frame;
            until = Scene.now + (wait is WaitForSeconds w ? w.seconds : 0f);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
