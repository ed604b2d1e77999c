// Unity stand-in: the object model (Object, Component, Behaviour, MonoBehaviour, GameObject).
// Renders nothing; keeps Unity's rules for names, tags, active state, components and destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model: an object that is destroyed, or a component whose owning
    /// GameObject is missing or destroyed, compares equal to null through IsDead; components
    /// forward their lookups and messages to their owning GameObject; and destroying, activating,
    /// enabling and coroutines are handed to Engine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        internal virtual bool IsDead { get { return destroyed; } }

        public virtual string name { get; set; }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj) { Engine.KeepOnLoad(obj); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsDead;
            bool bNull = (object)b == null || b.IsDead;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object obj) { return obj != null; }

        public override bool Equals(object other)
        {
            if (other == null) return IsDead;
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Gives only the name, where Unity appends the type in parentheses, as in Cube
        /// (UnityEngine.GameObject).
        /// </summary>
        public override string ToString() { return name; }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;

        internal override bool IsDead { get { return destroyed || owner == null || owner.destroyed; } }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Collider collider { get { return owner.collider; } }
        public Animation animation { get { return owner.animation; } }

        /// <summary>
        /// Compares against any string, where Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return owner.tag == tag; }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() where T : Component { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { Engine.SetEnabled(this, value); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine that can be yielded on or passed to
        /// StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool inScene;
        string objectName;

        public GameObject(string name)
        {
            objectName = name;
            var t = new Transform();
            t.owner = this;
            components.Add(t);
            Engine.Register(this);
        }

        public GameObject() : this("New Game Object") { }

        public override string name { get { return objectName; } set { objectName = value; } }
        public string tag = "Untagged";
        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        // Depth first, active objects only, as Unity 4 does.
        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy) return null;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            Collect(list, false);
            return list.ToArray();
        }

        internal void Collect<T>(List<T> list, bool includeInactive) where T : Component
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var child in transform.children.ToArray()) child.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null); }

        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }

        // Finds an active object by name, or by a path of names ("GUI Root/PopupContainer").
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (var go in Engine.SceneObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!path.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
    }
}
