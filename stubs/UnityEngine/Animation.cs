// Stand-in for the game engine (animation): Animator and Animation keep parameters and play state; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        /// <summary>Played states last one second each in the stand-in.</summary>
        public float length => 1f;
        public float normalizedTime { get; internal set; }
        public float speed { get; internal set; }
        public bool loop => false;
        public bool IsName(string name) => name == m_name || Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash;
    }

    /// <summary>A played state lasts one second of game time (times speed); its normalizedTime grows from the
    /// time given to Play.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        string m_state = "";
        float m_startTime, m_startNormalized;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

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

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_startTime = Time.time;
            m_startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash = StringToHash(m_state);
            return new AnimatorStateInfo
            {
                m_name = m_state, shortNameHash = hash, fullPathHash = StringToHash("Base Layer." + m_state), speed = speed,
                normalizedTime = m_startNormalized + (Time.time - m_startTime) * speed,
            };
        }

        public void SetInteger(string name, int value) => m_params[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_params[id] = value;
        public int GetInteger(string name) => m_params.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_params[StringToHash(name)] = value;
        public float GetFloat(string name) => m_params.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f;
        public void SetBool(string name, bool value) => m_params[StringToHash(name)] = value;
        public bool GetBool(string name) => m_params.TryGetValue(StringToHash(name), out object v) && v is bool b && b;
        public void SetTrigger(string name) => m_params[StringToHash(name)] = true;
        public void ResetTrigger(string name) => m_params.Remove(StringToHash(name));
        public void Rebind() { }
        public void Update(float deltaTime) { }
    }

    public sealed class Animation : Behaviour
    {
        string m_playing;
        public bool isPlaying => m_playing != null;
        public bool playAutomatically { get; set; } = true;
        public bool Play() { m_playing = ""; return true; }
        public bool Play(string animation) { m_playing = animation; return true; }
        public bool IsPlaying(string name) => m_playing != null && (m_playing == name || m_playing == "");
        public void Stop() => m_playing = null;
        public void Stop(string name) => m_playing = null;
        public void Rewind() { }
        public void Sample() { }
    }
}
