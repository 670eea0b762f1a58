// A plain stand-in for the Unity engine, not Unity itself: its objects, components and the copying of prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal virtual bool gone => false;

        // A destroyed object, or a component of one, counts as null.
        public static bool operator ==(Object a, Object b) => a is null || a.gone ? b is null || b.gone : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Takes effect at once, so the object compares null straight away; Unity destroys it only
        /// after the current Update loop.
        /// </summary>
        public static void Destroy(GameObject obj) => obj.destroyed = true;

        // Copies a prefab into the scene as Unity's serializer does: new components with their public fields copied,
        // references to the original (or its parts) pointed at the copy's, and lists copied.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name, whereas Unity appends (Clone); the host and
            // tests find copies by the plain name.
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in original.components.Skip(1))
                copy.Add((Component)Activator.CreateInstance(c.GetType()));
            for (int i = 1; i < copy.components.Count; i++)
                foreach (var f in copy.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    f.SetValue(copy.components[i], Remap(f.GetValue(original.components[i]), original, copy));
            return copy;
        }

        static object Remap(object value, GameObject from, GameObject to)
        {
            if (value is GameObject g && ReferenceEquals(g, from)) return to;
            if (value is Component c && ReferenceEquals(c.gameObject, from)) return to.components[from.components.IndexOf(c)];
            if (value is not IList list) return value;
            var copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list) copy.Add(Remap(item, from, to));
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        internal readonly List<Component> components = new();
        internal bool destroyed, visible;
        internal override bool gone => destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        // Stand-in only: the host keeps this object out of the scene as a prefab.
        public GameObject MakePrefab()
        {
            Engine.Objects.Remove(this);
            return this;
        }

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => !o.destroyed && o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            // A null list field starts empty, as Unity's serializer gives it.
            foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.GetValue(c) == null && typeof(IList).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            Add(c);
            return c;
        }

        internal void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool gone => gameObject.destroyed;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 up => rotation * Vector3.up;
        readonly List<Transform> children = new();

        /// <summary>
        /// Only lists the child: no parent link, no removal from an earlier parent and no change to
        /// its position, unlike Unity.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Engine.Routines.Add(c);
            return c;
        }
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Animator : Component
    {
        string state;

        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state);
    }

    public readonly record struct AnimatorStateInfo(string state)
    {
        public bool IsName(string name) => name == state;
    }
}
