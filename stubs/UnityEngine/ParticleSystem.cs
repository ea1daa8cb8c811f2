// Stand-in for Unity's engine (UnityEngine.ParticleSystem and its modules): particles are counted and aged, not drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy
    }

    /// <summary>
    /// Emission comes from Emit and from emission.rateOverTime (0 unless code sets it; Unity's bursts
    /// are not modelled). A system plays on its first frame if playOnAwake. Not looping, it stops once
    /// duration + the longest start lifetime has passed and no particle is left; then stopAction
    /// applies (Destroy destroys its GameObject, Disable deactivates it, to play again on activation). There is no physics: a
    /// particle reaching the end of its life counts as having hit what it flew to, and
    /// OnParticleCollision(null) is sent to the scripts on the system's GameObject.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public ParticleSystemStopAction stopAction;
        public MinMaxCurve startLifetime = 1f;
        [SerializeField] private MinMaxCurve _startSize = 1f;
        [SerializeField] private MinMaxGradient _startColor = Color.white;
        [SerializeField] private MinMaxCurve _rateOverTime = 0f;
        [SerializeField] private bool _limitVelocityEnabled;

        private readonly List<float> _lifeLeft = new List<float>();
        private System.Random _random = new System.Random(0);
        private uint _seed;
        private bool _started;
        private bool _playing;
        private bool _emitting;
        private bool _stopRequested;
        private float _time;
        private float _rateDebt;

        public MainModule main => new MainModule { _s = this };
        public EmissionModule emission => new EmissionModule { _s = this };
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule { _s = this };

        public uint randomSeed
        {
            get => _seed;
            set
            {
                _seed = value;
                _random = new System.Random((int)value);
            }
        }

        /// <summary>Stops emitting; the system stops when its particles are gone.</summary>
        public void Stop()
        {
            _emitting = false;
            _stopRequested = true;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                _lifeLeft.Add(startLifetime.Sample(_random));
        }

        /// <summary>
        /// Runs t seconds at once; restart first clears the particles and rewinds to time 0. Unlike Unity
        /// it does not pause the system: a pending play-on-awake still starts it.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart)
            {
                _lifeLeft.Clear();
                _time = 0f;
                _rateDebt = 0f;
            }
            Advance(t);
        }

        internal override void EngineTick()
        {
            if (!_started)
            {
                _started = true;
                if (playOnAwake)
                {
                    _playing = _emitting = true;
                    _stopRequested = false;
                    _time = _rateDebt = 0f;
                }
            }
            Advance(Time.deltaTime);
        }

        private void Advance(float dt)
        {
            if (_playing)
            {
                _time += dt;
                if (_emitting && !loop && _time >= duration) _emitting = false;
                if (_emitting)
                {
                    _rateDebt += _rateOverTime.Sample(_random) * dt;
                    int n = (int)_rateDebt;
                    _rateDebt -= n;
                    Emit(n);
                }
            }

            int ended = 0;
            for (int i = _lifeLeft.Count - 1; i >= 0; i--)
            {
                _lifeLeft[i] -= dt;
                if (_lifeLeft[i] <= 0f)
                {
                    _lifeLeft.RemoveAt(i);
                    ended++;
                }
            }
            for (int i = 0; i < ended; i++)
                ScriptMessage.Send(gameObject, "OnParticleCollision", (GameObject)null);

            bool over = _stopRequested || (!loop && _time >= duration + Math.Max(startLifetime.constantMin, startLifetime.constantMax));
            if (_playing && !_emitting && over && _lifeLeft.Count == 0)
            {
                _playing = false;
                if (stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
                else if (stopAction == ParticleSystemStopAction.Disable)
                {
                    _started = false;
                    gameObject.SetActive(false);
                }
            }
        }

        public struct MainModule
        {
            internal ParticleSystem _s;

            public MinMaxCurve startSize { get => _s._startSize; set => _s._startSize = value; }
            public MinMaxGradient startColor { get => _s._startColor; set => _s._startColor = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem _s;

            public MinMaxCurve rateOverTime { get => _s._rateOverTime; set => _s._rateOverTime = value; }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            internal ParticleSystem _s;

            public bool enabled { get => _s._limitVelocityEnabled; set => _s._limitVelocityEnabled = value; }
        }

        /// <summary>A constant, or a random value between two constants.</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant, constant);

            internal float Sample(System.Random random) =>
                constantMin + (constantMax - constantMin) * (float)random.NextDouble();
        }

        /// <summary>A colour, or a random colour between two colours.</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { colorMin = color, colorMax = color };
        }
    }

    /// <summary>A particle's hit on a collider (no physics here: never produced).</summary>
    public struct ParticleCollisionEvent
    {
    }
}
