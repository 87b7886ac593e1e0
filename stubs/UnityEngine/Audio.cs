// Stand-in for the Unity engine: audio (AudioClip with a length, AudioSource that "plays" for that long in real time) - nothing is heard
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
    }

    /// <summary>isPlaying is true from Play until the clip's length has passed in real time (or forever when looping), or Pause.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float m_volume = 1f;
        public bool mute;
        public bool loop;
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

        public void Pause()
        {
            if (!m_playing || m_paused) return;
            m_pausedAt = time;
            m_paused = true;
        }
    }
}
