// Stand-in for the Unity engine: Animation (named states with a length, played in game time) and particles (counts only)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationClip : Object
    {
        private float m_length;

        /// <summary>For the host: a named clip of the given length in seconds.</summary>
        public AnimationClip(string name, float length)
        {
            m_name = name ?? "";
            m_length = length;
        }

        public float length { get { return m_length; } }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal bool m_playing;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return Object.IsNull(clip) ? 0f : clip.length; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        internal AnimationState Copy()
        {
            return new AnimationState
            {
                name = name,
                clip = clip,
                speed = speed,
                layer = layer,
                wrapMode = wrapMode
            };
        }
    }

    /// <summary>Plays named states in game time; a state stops when its length has run unless it loops.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;
        [NonSerialized] private bool m_autoPlayed;

        /// <summary>Adds (or replaces) the state newName playing clip.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            if (Object.IsNull(clip)) return;
            AnimationState s = this[newName];
            if (s == null)
            {
                s = new AnimationState { name = newName };
                m_states.Add(s);
            }
            s.clip = clip;
            s.wrapMode = clip.wrapMode;
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_states)
                    if (s.name == name) return s;
                return null;
            }
        }

        private AnimationState DefaultState()
        {
            if (!Object.IsNull(clip))
            {
                foreach (AnimationState s in m_states)
                    if (ReferenceEquals(s.clip, clip)) return s;
                AddClip(clip, clip.name);
                return this[clip.name];
            }
            return m_states.Count > 0 ? m_states[0] : null;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            AnimationState s = DefaultState();
            return s != null && Play(s.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>
        /// Play only sets the state's time and playing flag, and nothing is sampled onto the
        /// object. Unity applies the clip's curves to the animated properties every frame.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            m_autoPlayed = true;
            foreach (AnimationState o in m_states)
            {
                if (ReferenceEquals(o, s)) continue;
                if (mode == PlayMode.StopAll || o.layer == s.layer)
                {
                    o.m_playing = false;
                    o.time = 0f;
                }
            }
            if (!s.m_playing) s.time = s.speed < 0f ? s.length : 0f;
            s.m_playing = true;
            return true;
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s == null) return;
            s.m_playing = false;
            s.time = 0f;
        }

        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

        internal override void EngineTick(float dt)
        {
            if (!m_autoPlayed)
            {
                m_autoPlayed = true;
                if (playAutomatically && !Object.IsNull(clip)) Play();
            }
            foreach (AnimationState s in m_states.ToArray())
            {
                if (!s.m_playing) continue;
                s.time += dt * s.speed;
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
                if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f))
                {
                    s.m_playing = false;
                    s.time = 0f;
                }
            }
        }

        internal override void AfterClone()
        {
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState s in m_states) copies.Add(s.Copy());
            m_states = copies;
        }
    }

    /// <summary>Counts of live particles, each batch dying after its energy (seconds of game time).</summary>
    internal sealed class ParticleCounter
    {
        private readonly List<KeyValuePair<float, int>> m_batches = new List<KeyValuePair<float, int>>();
        private float m_clock;
        private float m_carry;

        internal int Count
        {
            get
            {
                int n = 0;
                foreach (KeyValuePair<float, int> b in m_batches) n += b.Value;
                return n;
            }
        }

        internal void Add(int count, float life)
        {
            if (count > 0 && life > 0f) m_batches.Add(new KeyValuePair<float, int>(m_clock + life, count));
        }

        internal void Advance(float dt)
        {
            m_clock += dt;
            m_batches.RemoveAll(b => b.Key <= m_clock);
        }

        internal void EmitOverTime(float rate, float dt, float life)
        {
            m_carry += rate * dt;
            int n = (int)m_carry;
            m_carry -= n;
            Add(n, life);
        }

        internal void Clear()
        {
            m_batches.Clear();
            m_carry = 0f;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public float minEnergy = 3f;
        public float maxEnergy = 3f;
        public float minEmission = 50f;
        public float maxEmission = 50f;
        [NonSerialized] private ParticleCounter m_counter = new ParticleCounter();

        /// <summary>
        /// Every batch lives for the mean of minEnergy and maxEnergy. Unity gives each particle its
        /// own random energy between the two.
        /// </summary>
        private float Energy { get { return (minEnergy + maxEnergy) * 0.5f; } }

        public int particleCount { get { return m_counter.Count; } }

        public void Emit()
        {
            int n = Mathf.RoundToInt(Random.Range(Math.Min(minEmission, maxEmission), Math.Max(minEmission, maxEmission)));
            m_counter.Add(n, Energy);
        }

        internal override void EngineTick(float dt)
        {
            if (!enabled) return;
            m_counter.Advance(dt);
            // Emission runs at the mean of minEmission and maxEmission per second. Unity picks a
            // random rate between the two.
            if (emit) m_counter.EmitOverTime((minEmission + maxEmission) * 0.5f, dt, Energy);
        }

        internal override void AfterClone() { m_counter = new ParticleCounter(); }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };
    }

    public class ParticleRenderer : Renderer
    {
    }

    /// <summary>Counts only: Play emits emissionRate particles a second, each living startLifetime seconds.</summary>
    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        public int maxParticles = 1000;
        [NonSerialized] private ParticleCounter m_counter = new ParticleCounter();
        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_autoPlayed;
        [NonSerialized] private float m_time;

        public bool isPlaying { get { return m_playing; } }
        /// <summary>
        /// The cap applies only when the count is read, and emission carries on past maxParticles.
        /// Unity stops emitting once the live count reaches maxParticles, so counts can differ
        /// after particles die.
        /// </summary>
        public int particleCount { get { return Math.Min(m_counter.Count, maxParticles); } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_autoPlayed = true;
            if (!m_playing) m_time = 0f;
            m_playing = true;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_autoPlayed = true;
            m_playing = false;
            if (withChildren) ForChildren(p => p.Stop(false));
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            m_counter.Clear();
            if (withChildren) ForChildren(p => p.Clear(false));
        }

        public void Emit(int count) { m_counter.Add(count, startLifetime); }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in m_gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(p, this)) action(p);
        }

        internal override void EngineTick(float dt)
        {
            // Play on awake waits for the first engine tick, so isPlaying reads false until a
            // frame has run. Unity starts the system as the object wakes.
            if (!m_autoPlayed)
            {
                m_autoPlayed = true;
                if (playOnAwake) Play(false);
            }
            dt *= playbackSpeed;
            m_counter.Advance(dt);
            if (!m_playing) return;
            m_time += dt;
            if (enableEmission) m_counter.EmitOverTime(emissionRate, dt, startLifetime);
            if (!loop && m_time >= duration) m_playing = false;
        }

        internal override void AfterClone()
        {
            m_counter = new ParticleCounter();
        }
    }
}
