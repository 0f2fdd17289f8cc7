// Stand-in for the Unity engine (not the engine): objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // The object and its children leave the scene at the end of the frame.
        public static void Destroy(Object obj) => Host.Destroy((GameObject)obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.Live.SelectMany(g => g.components.OfType<T>()).ToArray();

        // Copies the hierarchy with every component's fields; references into it point at the copies.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, parent, map);
            foreach (var clone in map.Values.OfType<Component>())
                foreach (var field in Fields(clone.GetType()))
                    if (field.GetValue(clone) is Object inner && map.TryGetValue(inner, out var innerCopy))
                        field.SetValue(clone, innerCopy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            Transform from = original.transform, to = copy.transform;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.yaw = from.yaw;
            map[original] = copy;
            map[from] = to;
            foreach (var component in original.components.Where(c => c != from))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                // Every field is copied by reference, private unserialized ones too, so lists and
                // arrays are shared with the original. Unity clones through serialization, copying
                // only serialized fields and their collections.
                foreach (var field in Fields(component.GetType())) field.SetValue(clone, field.GetValue(component));
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in from) Copy(child.gameObject, to, map);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    yield return field;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => Host.Live.FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    // Position relative to the parent, turned by the parent's rotation about y.
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Only a turn about y is kept here, while Unity's Transform holds a full 3D rotation.
        /// </summary>
        internal float yaw; // degrees about y, relative to the parent

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        float worldYaw => yaw + (parent?.worldYaw ?? 0);
        public Vector3 eulerAngles => new Vector3(0, worldYaw, 0);

        public Vector3 position
        {
            // A parent's scale does not scale the child's offset here, unlike Unity.
            get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.worldYaw);
            set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.worldYaw);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            float turned = worldYaw;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = world;
            yaw = turned - (newParent?.worldYaw ?? 0);
        }

        public void Rotate(Vector3 eulers) => yaw += eulers.y;

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
        }
    }
}
