// Stand-in for the game engine (transforms): Transform hierarchy and RectTransform layout arithmetic.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        protected internal Transform() { }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        // ---- hierarchy ----
        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public int childCount => m_children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            if (p != null && p.IsChildOf(this)) return;
            SetParentRaw(p, worldPositionStays);
            m_gameObject.RefreshHierarchy();
        }
        internal void SetParentRaw(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (!worldPositionStays) return;
            position = wp; rotation = wr;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            m_localScale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
        }

        /// <summary>
        /// A root transform is left where it is in this stub, whereas Unity also moves a root
        /// object to the end of the scene's list of root objects.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (m_parent == null) return;
            List<Transform> list = m_parent.m_children;
            list.Remove(this);
            list.Add(this);
        }

        /// <summary>Direct child by name, or a path "a/b". A placeholder grows a blank child when none matches.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = cur.m_children.Find(c => c.name == part);
                if (next == null)
                {
                    // Unity's Find returns null whenever a part matches no child. This stub does
                    // that only for an object that is not a placeholder. A placeholder instead
                    // creates a blank child named after the part, with a RectTransform and the
                    // parent's layer, attaches it without keeping its world position, and carries
                    // on down the path.
                    if (!cur.m_gameObject.m_placeholder) return null;
                    var go = new GameObject(part) { m_placeholder = true, layer = cur.m_gameObject.layer };
                    go.ReplaceTransform(new RectTransform());
                    go.m_transform.SetParentRaw(cur, false);
                    next = go.m_transform;
                }
                cur = next;
            }
            return cur;
        }

    }

    /// <summary>UI transform. anchoredPosition is the pivot's offset from the anchor reference point
    /// in the parent's rect; rect is sizeDelta plus the stretched part of the parent's rect.</summary>
    public sealed class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100f, 100f);

        public RectTransform() { }

        public Vector2 anchorMin { get => m_anchorMin; set => m_anchorMin = value; }
        public Vector2 anchorMax { get => m_anchorMax; set => m_anchorMax = value; }
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }

        public Rect rect
        {
            get
            {
                Vector2 size = m_sizeDelta;
                if (m_parent is RectTransform pr) size += Vector2.Scale(pr.rect.size, m_anchorMax - m_anchorMin);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }
        Vector2 AnchorReference()
        {
            if (!(m_parent is RectTransform pr)) return Vector2.zero;
            Rect r = pr.rect;
            Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
            return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
        }
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(m_localPosition.x - r.x, m_localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); m_localPosition = new Vector3(value.x + r.x, value.y + r.y, m_localPosition.z); }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
