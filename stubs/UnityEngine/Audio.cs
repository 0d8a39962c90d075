// Stand-in for the game engine (audio): sources keep their settings and play state; no sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        float m_start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float time { get => isPlaying ? Time.unscaledTime - m_start : 0f; set { } }
        /// <summary>True from Play until Stop, or until a non-looping clip's length has passed (a blank clip has length 0).</summary>
        public bool isPlaying => m_playing && clip != null && (loop || Time.unscaledTime - m_start < clip.length);

        public void Play() { m_playing = clip != null; m_start = Time.unscaledTime; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() => m_playing = false;
        public void Pause() => m_playing = false;
        public void UnPause() => m_playing = clip != null;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
