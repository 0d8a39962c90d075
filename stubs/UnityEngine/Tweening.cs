// Stand-in for the tween library (DG.Tweening): DOMove with SetDelay, SetUpdate, OnComplete, run by the Host's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object m_target;
        internal float m_delay, m_duration, m_elapsed, m_delayElapsed;
        internal bool m_independentUpdate, m_started, m_killed;
        internal TweenCallback m_onComplete;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        /// <summary>Advances by one frame; true when finished.</summary>
        internal bool Step(float dt)
        {
            if (m_delayElapsed < m_delay)
            {
                m_delayElapsed += dt;
                if (m_delayElapsed < m_delay) return false;
                dt = m_delayElapsed - m_delay;
            }
            if (!m_started) { m_started = true; Begin(); }
            m_elapsed += dt;
            float t = m_duration <= 0f ? 1f : Mathf.Clamp01(m_elapsed / m_duration);
            Apply(Eased(t));
            return t >= 1f;
        }

        /// <summary>The library's default ease (out quad).</summary>
        static float Eased(float t) => 1f - (1f - t) * (1f - t);

        internal void Complete()
        {
            m_killed = true;
            m_onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> m_getter;
        readonly Action<Vector3> m_setter;
        readonly Vector3 m_end;
        readonly bool m_snapping;
        Vector3 m_start;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping)
        {
            m_target = target; m_getter = getter; m_setter = setter; m_end = end; m_duration = duration; m_snapping = snapping;
        }
        internal override void Begin() => m_start = m_getter();
        internal override void Apply(float t)
        {
            Vector3 v = Vector3.LerpUnclamped(m_start, m_end, t);
            if (m_snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            m_setter(v);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { s_tweens.Add(t); return t; }

        /// <summary>Called by the frame loop after LateUpdate: waits each delay, moves each target, then OnComplete.</summary>
        internal static void Step()
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.m_killed) continue;
                if (t.m_target is UnityEngine.Object o && !o) { t.m_killed = true; continue; }
                if (t.Step(t.m_independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime)) t.Complete();
            }
            s_tweens.RemoveAll(t => t.m_killed);
        }

        /// <summary>
        /// DOTween's KillAll takes an optional complete flag and returns how many tweens it killed.
        /// This one takes no argument, returns nothing and just empties the list, so no OnComplete
        /// runs.
        /// </summary>
        public static void KillAll() => s_tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Add(new Tweener(target, () => target.position, v => target.position = v, endValue, duration, snapping));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.m_independentUpdate = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }
    }
}
