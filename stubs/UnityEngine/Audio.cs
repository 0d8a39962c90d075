// Stand-in for the game engine (audio): sources keep their settings and play state; no sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        float m_start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>True from Play until Stop, or until a non-looping clip's length has passed (a blank clip has length 0).</summary>
        public bool isPlaying => m_playing && clip != null && (loop || Time.unscaledTime - m_start < clip.length);

        public void Play() { m_playing = clip != null; m_start = Time.unscaledTime; }
        public void Stop() => m_playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
