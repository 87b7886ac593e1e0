// Stand-in for the Unity engine: audio (AudioClip with a length, AudioSource that "plays" for that long in real time, AudioListener) - nothing is heard
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float m_length;

        /// <summary>For the host: a named clip of the given length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            m_name = name ?? "";
            m_length = length;
        }

        public float length { get { return m_length; } }
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
        public int samples { get { return (int)(m_length * 44100f); } }
        public bool isReadyToPlay { get { return true; } }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    /// <summary>isPlaying is true from Play until the clip's length has passed in real time (or forever when looping), or Stop/Pause.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float m_volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerVolume;
        public bool ignoreListenerPause;
        public bool bypassEffects;
        public int priority = 128;
        public float panLevel = 1f;
        public float pan;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_paused;
        [NonSerialized] private float m_start;     // real time the clip (re)started at position 0
        [NonSerialized] private float m_pausedAt;  // position when paused

        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        private float Length { get { return IsNull(clip) ? 0f : clip.length; } }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused || IsNull(clip)) return false;
                if (loop) return true;
                return Time.realtimeSinceStartup < m_start + Length;
            }
        }

        public float time
        {
            get
            {
                if (!m_playing || IsNull(clip)) return 0f;
                if (m_paused) return m_pausedAt;
                float t = Math.Max(0f, Time.realtimeSinceStartup - m_start);
                if (loop && Length > 0f) t %= Length;
                return Math.Min(t, Length);
            }
            set
            {
                if (m_paused) m_pausedAt = value;
                else m_start = Time.realtimeSinceStartup - value;
            }
        }

        public void Play() { Play(0UL); }

        /// <summary>delay in samples at 44.1 kHz.</summary>
        public void Play(ulong delay)
        {
            if (m_paused)
            {
                m_paused = false;
                m_start = Time.realtimeSinceStartup - m_pausedAt;
                return;
            }
            m_playing = true;
            m_start = Time.realtimeSinceStartup + delay / 44100f;
        }

        public void PlayDelayed(float delay)
        {
            m_paused = false;
            m_playing = true;
            m_start = Time.realtimeSinceStartup + delay;
        }

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
        }

        public void Pause()
        {
            if (!m_playing || m_paused) return;
            m_pausedAt = time;
            m_paused = true;
        }

        public void UnPause()
        {
            if (m_paused) Play();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
