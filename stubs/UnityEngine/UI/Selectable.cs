// Stand-in for the game engine (UI controls): Selectable, Button, Slider, ScrollRect keep their values and raise their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public virtual bool IsInteractable() => interactable && (GetComponentInParent<CanvasGroup>() is CanvasGroup g ? g.interactable : true);
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void Select() { }
    }

    /// <summary>The host clicks with onClick.Invoke(), or OnPointerClick (which checks active and interactable).</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_value, m_min, m_max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_min; set { m_min = value; Set(m_value, false); } }
        public float maxValue { get => m_max; set { m_max = value; Set(m_value, false); } }
        public bool wholeNumbers { get; set; }
        public virtual float value { get => m_value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_min, m_max) ? 0f : Mathf.InverseLerp(m_min, m_max, m_value);
            set => this.value = Mathf.Lerp(m_min, m_max, value);
        }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_min, m_max), Mathf.Max(m_min, m_max));
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == m_value) return;
            m_value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_normalizedPosition;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        /// <summary>Setting a new position raises onValueChanged with it.</summary>
        public Vector2 normalizedPosition
        {
            get => m_normalizedPosition;
            set { if (value == m_normalizedPosition) return; m_normalizedPosition = value; onValueChanged.Invoke(value); }
        }
        public float horizontalNormalizedPosition { get => m_normalizedPosition.x; set => normalizedPosition = new Vector2(value, m_normalizedPosition.y); }
        public float verticalNormalizedPosition { get => m_normalizedPosition.y; set => normalizedPosition = new Vector2(m_normalizedPosition.x, value); }
        public void StopMovement() => velocity = Vector2.zero;
    }
}
