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
        [SerializeField] private float _duration = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private ParticleSystemStopAction _stopAction;
        [SerializeField] private MinMaxCurve _startLifetime = 1f;
        [SerializeField] private MinMaxCurve _startSize = 1f;
        [SerializeField] private MinMaxGradient _startColor = Color.white;
        [SerializeField] private bool _emissionEnabled = true;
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

        public float duration { get => _duration; set => _duration = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }
        public ParticleSystemStopAction stopAction { get => _stopAction; set => _stopAction = value; }
        public float startLifetime { get => _startLifetime.constantMax; set => _startLifetime = value; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule(this);

        public uint randomSeed
        {
            get => _seed;
            set
            {
                _seed = value;
                _random = new System.Random((int)value);
            }
        }

        public bool isPlaying => _playing;
        public int particleCount => _lifeLeft.Count;

        public void Play()
        {
            _started = true;
            if (_playing) return;
            _playing = _emitting = true;
            _stopRequested = false;
            _time = 0f;
            _rateDebt = 0f;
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
                _lifeLeft.Add(_startLifetime.Sample(_random));
        }

        /// <summary>
        /// Runs t seconds at once; restart first clears the particles and rewinds to time 0. Unlike Unity
        /// it does not pause the system: a pending play-on-awake still starts it.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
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
                if (_playOnAwake) Play();
            }
            Advance(Time.deltaTime);
        }

        private void Advance(float dt)
        {
            if (_playing)
            {
                _time += dt;
                if (_emitting && !_loop && _time >= _duration) _emitting = false;
                if (_emitting && _emissionEnabled)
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

            bool over = _stopRequested || (!_loop && _time >= _duration + Math.Max(_startLifetime.constantMin, _startLifetime.constantMax));
            if (_playing && !_emitting && over && _lifeLeft.Count == 0)
            {
                _playing = false;
                if (_stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
                else if (_stopAction == ParticleSystemStopAction.Disable)
                {
                    _started = false;
                    gameObject.SetActive(false);
                }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _s;

            internal MainModule(ParticleSystem s)
            {
                _s = s;
            }

            public float duration { get => _s._duration; set => _s._duration = value; }
            public bool loop { get => _s._loop; set => _s._loop = value; }
            public ParticleSystemStopAction stopAction { get => _s._stopAction; set => _s._stopAction = value; }
            public MinMaxCurve startLifetime { get => _s._startLifetime; set => _s._startLifetime = value; }
            public MinMaxCurve startSize { get => _s._startSize; set => _s._startSize = value; }
            public MinMaxGradient startColor { get => _s._startColor; set => _s._startColor = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _s;

            internal EmissionModule(ParticleSystem s)
            {
                _s = s;
            }

            public bool enabled { get => _s._emissionEnabled; set => _s._emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _s._rateOverTime; set => _s._rateOverTime = value; }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            private readonly ParticleSystem _s;

            internal LimitVelocityOverLifetimeModule(ParticleSystem s)
            {
                _s = s;
            }

            public bool enabled { get => _s._limitVelocityEnabled; set => _s._limitVelocityEnabled = value; }
        }

        /// <summary>A constant, or a random value between two constants.</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            internal float Sample(System.Random random) =>
                constantMin + (constantMax - constantMin) * (float)random.NextDouble();
        }

        /// <summary>A colour, or a random colour between two colours.</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color)
            {
                colorMin = colorMax = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    /// <summary>A particle's hit on a collider (no physics here: never produced).</summary>
    public struct ParticleCollisionEvent
    {
    }
}
