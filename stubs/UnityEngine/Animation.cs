// Stand-in for the game engine (animation): Animator and Animation keep parameters and play state; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    /// <summary>A played state lasts one second of game time; its normalizedTime grows from the
    /// time given to Play.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        string m_state = "";
        float m_startTime, m_startNormalized;

        /// <summary>Stable hash of a name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_startTime = Time.time;
            m_startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash = StringToHash(m_state);
            return new AnimatorStateInfo
            {
                shortNameHash = hash,
                normalizedTime = m_startNormalized + (Time.time - m_startTime),
            };
        }

        public void SetInteger(string name, int value) => m_params[StringToHash(name)] = value;
    }

    public sealed class Animation : Behaviour
    {
        string m_playing;
        public bool isPlaying => m_playing != null;
        public bool Play() { m_playing = ""; return true; }
        public void Stop() => m_playing = null;
    }
}
