// Plain stand-in for the Unity engine: GameObject, its components and the scene list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly bool _inScene;

        public Transform transform { get; }
        public int layer { get; set; }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public GameObject(string name) : this(name, true)
        {
        }

        // inScene false makes an asset (a loaded prefab): not found, not shown, not updated.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            _inScene = inScene;
            transform = AddComponent<Transform>();
            if (inScene)
                Engine.scene.Add(GetInstanceID(), this);
        }

        /// <summary>
        /// Compares the whole name only and, among equal names, picks the lowest instance id;
        /// Unity's Find also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            GameObject found = null;
            foreach (GameObject go in Engine.scene.Values)
                if (go.name == name && ((object)found == null || go.GetInstanceID() < found.GetInstanceID()))
                    found = go;
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Attach((Component)Activator.CreateInstance(type, true));
        }

        private Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (_inScene)
                Engine.Register(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list)
        {
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
                child.gameObject.CollectInChildren(list);
        }

        // A scene copy of this object, its children and components.
        internal GameObject Copy()
        {
            GameObject go = new GameObject(name, true);
            go.layer = layer;
            go.transform.localPosition = transform.position;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;
            // Each component is copied by CopyFor, a member-wise clone by default, so a field
            // pointing at this object or its children still points at the originals; Unity
            // redirects such references to the clones.
            foreach (Component c in components)
                if (!(c is Transform))
                    go.Attach(c.CopyFor(go));
            foreach (Transform child in transform.children)
            {
                GameObject copy = child.gameObject.Copy();
                copy.transform.parent = go.transform;
                copy.transform.localPosition = child.localPosition;
            }
            return go;
        }

        internal void DestroyTree()
        {
            transform.parent = null;
            Unlink();
        }

        private void Unlink()
        {
            destroyed = true;
            Engine.scene.Remove(GetInstanceID());
            foreach (Component c in components)
            {
                c.destroyed = true;
                Engine.Unregister(c);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Unlink();
        }
    }
}
