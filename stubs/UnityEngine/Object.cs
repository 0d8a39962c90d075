// Stand-in for the game engine (objects): Object with the engine's fake null, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        [NonSerialized] internal int m_id = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name { get => m_name; set => m_name = value ?? ""; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => (other == null || other is Object) && Same(this, other as Object);

        /// <summary>The engine's comparison: a destroyed object equals null.</summary>
        static bool Same(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
            if (xNull && yNull) return true;
            if (yNull) return x.m_destroyed;
            if (xNull) return y.m_destroyed;
            return ReferenceEquals(x, y);
        }
        public static bool operator ==(Object x, Object y) => Same(x, y);
        public static bool operator !=(Object x, Object y) => !Same(x, y);
        public static implicit operator bool(Object exists) => !Same(exists, null);

        // ---- destruction ----
        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.ScheduleDestroy(obj, Time.time);
        }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DestroyImmediate(Object obj)
        {
            if (obj) obj.DestroyNow();
        }
        internal virtual void DestroyNow() => m_destroyed = true;

        // ---- search ----
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in LiveObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        static IEnumerable<Object> LiveObjects(Type type)
        {
            var all = Host.s_objects.ToArray();
            foreach (GameObject go in all)
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (c && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- instantiation ----
        public static Object Instantiate(Object original) => Clone(original);

        static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = GameObject.CloneTree(srcGo, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            clone.name = srcGo.name + "(Clone)";
            Transform st = srcGo.transform, ct = clone.transform;
            ct.m_localPosition = st.position; ct.m_localRotation = st.rotation; ct.m_localScale = st.lossyScale;
            clone.m_isAsset = false;
            clone.RefreshHierarchy();
            return map[original];
        }

        /// <summary>Copies what the engine would serialize: every field of the stand-in's own types
        /// (bar [NonSerialized] bookkeeping), public and [SerializeField] fields of the game's types.
        /// Events and delegates are not copied; references inside the copied hierarchy are remapped.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            Assembly own = typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool ownType = t.Assembly == own;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // UnityEvent fields are skipped here, though the engine serializes an event's
                    // persistent listeners and copies them to the clone.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    // Readonly fields are copied here too, while the engine does not serialize
                    // them.
                    if (!ownType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) nl.Add(CopyValue(item, map));
                return nl;
            }
            // Any other reference, such as an instance of a [Serializable] class or a dictionary,
            // is shared with the original here; the engine deep-copies serializable class
            // instances and leaves fields it cannot serialize at their defaults in the clone.
            return v;
        }

        // ---- engine messages found by name (private ones too) ----
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            return s_methods[(type, name)] = found;
        }

        /// <summary>Calls the message on this object (with the argument when the method takes one and
        /// withArg is set); an exception is logged, as the engine does.</summary>
        internal bool SendEngineMessage(string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            if (n == 1 && !withArg) return false;
            try { m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, n == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }
}
