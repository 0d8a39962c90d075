// Stand-in for the game engine (GameObject): components, active state, messages, placeholder parts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        /// <summary>Root of a loaded asset (prefab): not in the live world until instantiated, parented or activated.</summary>
        [NonSerialized] internal bool m_isAsset;
        /// <summary>Blank stand-in for missing art: grows children and components on request.</summary>
        [NonSerialized] internal bool m_placeholder;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Host.s_objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed
            && (m_transform.m_parent == null ? !m_isAsset : m_transform.m_parent.m_gameObject.activeInHierarchy);

        /// <summary>Active in its own hierarchy (a loaded prefab counts as active here, as in the engine's searches).</summary>
        bool ActiveForSearch => m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.ActiveForSearch);

        public void SetActive(bool value)
        {
            bool wasAsset = m_isAsset && m_transform.m_parent == null;
            if (value) m_isAsset = false;
            if (m_activeSelf == value && !(value && wasAsset)) return;
            m_activeSelf = value;
            RefreshHierarchy();
        }

        /// <summary>Runs Awake / OnEnable / OnDisable on the behaviours whose active state changed.</summary>
        internal void RefreshHierarchy()
        {
            if (m_destroyed) return;
            bool active = activeInHierarchy;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb) mb.Refresh(active);
            foreach (Transform child in m_transform.m_children.ToArray())
                child.m_gameObject.RefreshHierarchy();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_transform;
            }
            if (componentType == typeof(Transform)) return m_transform;
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: " + componentType + " can't be added to " + name);
                return null;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Host.s_behaviours.Add(mb);
                mb.Refresh(activeInHierarchy);
            }
            return c;
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = m_transform;
            t.m_gameObject = this;
            t.m_localPosition = old.m_localPosition; t.m_localRotation = old.m_localRotation; t.m_localScale = old.m_localScale;
            t.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
            foreach (Transform c in old.m_children) { c.m_parent = t; t.m_children.Add(c); }
            old.m_children.Clear();
            m_components[m_components.IndexOf(old)] = t;
            m_transform = t;
            old.m_destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder object, a missing component is added and returned here, where Unity
            // returns null.
            return m_placeholder ? Blank(type) : null;
        }

        /// <summary>A placeholder supplies a blank component of a type it lacks.</summary>
        Component Blank(Type type) =>
            typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component) ? AddComponent(type) : null;

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            if (includeInactive || ActiveForSearch) Collect(type, includeInactive, list, true);
            if (list.Count > 0) return list[0];
            // The same holds for a search of children: a placeholder adds the component to itself
            // instead of giving null.
            return m_placeholder ? Blank(type) : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            if (includeInactive || ActiveForSearch) Collect(typeof(T), includeInactive, list, false);
            return list.ConvertAll(c => (T)(object)c).ToArray();
        }
        void Collect(Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !m_activeSelf) return;
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) { list.Add(c); if (firstOnly) return; }
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.Collect(type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        // ---- messages ----
        /// <summary>Calls the method of that name (private too) on each behaviour of this active object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed) mb.SendEngineMessage(methodName, value, true);
        }

        // ---- search ----
        /// <summary>First active object of that name; a path "a/b" starts at a root object named "a".</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool isPath = name.Contains('/');
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in Host.s_objects.ToArray())
            {
                if (!go || !go.activeInHierarchy || go.name != first) continue;
                if (!isPath) return go;
                if (go.m_transform.m_parent != null) continue;
                Transform t = slash < 0 ? go.m_transform : go.m_transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- destruction ----
        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            var tree = new List<GameObject>();
            Gather(tree);
            foreach (GameObject go in tree)
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb) mb.Refresh(false);
            foreach (GameObject go in tree)
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) mb.SendEngineMessage("OnDestroy");
            m_transform.SetParentRaw(null, false);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components) c.m_destroyed = true;
                go.m_destroyed = true;
            }
        }
        void Gather(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform c in m_transform.m_children) c.m_gameObject.Gather(list);
        }

        /// <summary>Builds a copy of the hierarchy (objects and components, no fields, no messages yet).</summary>
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name)
            {
                m_activeSelf = src.m_activeSelf, m_placeholder = src.m_placeholder, m_isAsset = true,
                layer = src.layer,
            };
            if (src.m_transform is RectTransform) go.ReplaceTransform(new RectTransform());
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            foreach (Component c in src.m_components)
            {
                if (c == src.m_transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                if (copy is MonoBehaviour mb) Host.s_behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in src.m_transform.m_children)
            {
                GameObject cc = CloneTree(child.m_gameObject, map);
                cc.m_isAsset = false;
                cc.m_transform.SetParentRaw(go.m_transform, false);
            }
            return go;
        }
    }
}
