// Part of a plain stand-in for the Unity engine (not Unity's code): GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal SceneData ownerScene;   // only meaningful on roots
        internal bool constructing;      // a clone whose fields are still being copied
        internal bool destroying;
        internal long serial;            // creation order
        private Transform tr;
        private string objTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            tr = new Transform();
            Engine.AttachComponent(this, tr);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return objTag; }
            // Any string is accepted here and null becomes "Untagged". Unity throws when the tag
            // is not defined in the project's tag list.
            set { objTag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is kept here. Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || destroying || !selfActive) return false;
                Transform p = tr.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public Scene scene
        {
            get
            {
                SceneData s = Root.ownerScene;
                return s == null || s.isPrefab ? default(Scene) : new Scene(s);
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = tr;
                while (t.parent != null) t = t.parent;
                return t.gameObject;
            }
        }

        // Receives messages: in a loaded scene that is not being built, not a prefab, not mid-copy.
        internal bool IsLive
        {
            get
            {
                GameObject r = Root;
                SceneData s = r.ownerScene;
                return !destroyed && !r.constructing && s != null && s.isLoaded && !s.building;
            }
        }

        internal bool ActiveAndLive { get { return activeInHierarchy && IsLive; } }

        public void SetActive(bool value)
        {
            if (destroyed || selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) { return objTag == tag; }

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, true, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (type == null) return null;
            List<Component> list = new List<Component>();
            Collect(this, includeInactive, false, list, true);
            foreach (Component c in list)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, false, list, true);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Depth first, self first; stops at the first match when firstOnly. As in Unity, the object
        // searched from is searched even when inactive; includeInactive decides for the children.
        private static bool Collect<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> list, bool self = false)
        {
            if (go.destroyed || (!includeInactive && !self && !go.activeInHierarchy)) return false;
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
                if (Collect(child.gameObject, includeInactive, firstOnly, list)) return true;
            return false;
        }

        /// <summary>
        /// Only an exact name match is found here. Unity's Find also accepts a hierarchy path with
        /// '/' separators.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.FindableObjects())
                if (go.name == name) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.FindableObjects())
                if (go.objTag == tag) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.FindableObjects())
                if (go.objTag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
