// Stand-in for the game engine (components): Component, Behaviour, MonoBehaviour, ScriptableObject, attributes.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        public override string name { get => m_gameObject?.name; set { if (m_gameObject != null) m_gameObject.name = value; } }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        /// <summary>
        /// Only the overload taking includeInactive exists here. Unity's Component also has one
        /// without it, and GetComponents.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            if (this is MonoBehaviour mb)
            {
                mb.Refresh(false);
                if (mb.m_awoken) SendEngineMessage("OnDestroy");
            }
            m_gameObject?.m_components.Remove(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb && m_gameObject != null) mb.Refresh(m_gameObject.activeInHierarchy); }
        }
    }

    /// <summary>Script base. The frame loop (Host) calls its messages by name: Awake, OnEnable, Start,
    /// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started, m_onEnabled;

        internal void Refresh(bool objectActive)
        {
            if (m_destroyed) return;
            if (objectActive && !m_awoken)
            {
                m_awoken = true;
                SendEngineMessage("Awake");
                if (m_destroyed || !m_gameObject.activeInHierarchy) return;
            }
            bool want = objectActive && enabled && m_awoken;
            if (want && !m_onEnabled) { m_onEnabled = true; SendEngineMessage("OnEnable"); }
            else if (!want && m_onEnabled) { m_onEnabled = false; SendEngineMessage("OnDisable"); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateBare(type);
            so?.Wake();
            return so;
        }
        internal static ScriptableObject CreateBare(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + type + " couldn't be created.");
                return null;
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
        internal void Wake() { SendEngineMessage("Awake"); SendEngineMessage("OnEnable"); }
        internal override void DestroyNow()
        {
            SendEngineMessage("OnDisable");
            SendEngineMessage("OnDestroy");
            m_destroyed = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
