// Stand-in for the Unity engine (UnityEngine): particle systems that keep their settings and play state; no particles are made.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get => constantMax; set { constantMin = value; constantMax = value; } }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; constantMax = multiplier; this.curve = curve; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Burst
        {
            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
            public Burst(float time, short count) : this() { this.time = time; minCount = count; maxCount = count; }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float remainingLifetime { get => lifetime; set => lifetime = value; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rate { get => system.emissionRate; set => system.emissionRate = value; }
            public MinMaxCurve rateOverTime { get => system.emissionRate; set => system.emissionRate = value; }
            public int burstCount => system.bursts.Length;
            public void SetBursts(Burst[] bursts) => system.bursts = (Burst[])bursts.Clone();
            public int GetBursts(Burst[] bursts) { System.Array.Copy(system.bursts, bursts, System.Math.Min(bursts.Length, system.bursts.Length)); return system.bursts.Length; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public MinMaxCurve startSpeed { get => system.startSpeedCurve; set => system.startSpeedCurve = value; }
            public MinMaxCurve startSize { get => system.startSizeCurve; set => system.startSizeCurve = value; }
            public MinMaxCurve startLifetime { get => system.startLifetimeCurve; set => system.startLifetimeCurve = value; }
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
            public float simulationSpeed { get => system.playbackSpeed; set => system.playbackSpeed = value; }
        }

        bool emissionEnabled = true;
        MinMaxCurve emissionRate = 10f;
        Burst[] bursts = new Burst[0];
        MinMaxCurve startSpeedCurve = 5f, startSizeCurve = 1f, startLifetimeCurve = 5f;
        bool playing, paused;

        public struct SubEmittersModule
        {
            public ParticleSystem collision0 { get; set; }
        }

        public EmissionModule emission => new EmissionModule(this);
        public SubEmittersModule subEmitters => default;
        public MainModule main => new MainModule(this);
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        public Color startColor { get; set; } = Color.white;
        public float startSpeed { get => startSpeedCurve.constantMax; set => startSpeedCurve = value; }
        public float startSize { get => startSizeCurve.constantMax; set => startSizeCurve = value; }
        public float startLifetime { get => startLifetimeCurve.constantMax; set => startLifetimeCurve = value; }
        public float time { get; set; }
        public int particleCount => 0;
        public bool isPlaying => playing;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        public bool isEmitting => playing;
        public bool IsAlive() => false;
        public bool IsAlive(bool withChildren) => false;

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>();
        }
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) { s.playing = true; s.paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var s in Systems(withChildren)) { s.playing = false; s.paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var s in Systems(withChildren)) { if (s.playing) s.paused = true; s.playing = false; } }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var s in Systems(withChildren)) s.time = 0f; }
        public void Simulate(float t) { }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }
}
