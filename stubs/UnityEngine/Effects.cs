// Stand-in for the Unity engine (UnityEngine): particle systems that keep their settings and play state; no particles are made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { constantMax = constant; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { constantMax = multiplier; this.curve = curve; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Burst
        {
            public float time { get; set; }
            public short count { get; set; }
            public Burst(float time, short count) : this() { this.time = time; this.count = count; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float lifetime { get; set; }
        }

        // The modules are views on their particle system, as in the engine: setting a value on a copy sets it on the system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rate { get => system.emissionRate; set => system.emissionRate = value; }
            public void SetBursts(Burst[] bursts) => system.bursts = (Burst[])bursts.Clone();
        }

        public struct SubEmittersModule
        {
            public ParticleSystem collision0 { get; set; }
        }

        MinMaxCurve emissionRate = 10f;
        Burst[] bursts = new Burst[0];
        bool playing;

        public EmissionModule emission => new EmissionModule(this);
        /// <summary>
        /// A blank default on each read, so a value set on it is lost; Unity's module writes
        /// through to the system.
        /// </summary>
        public SubEmittersModule subEmitters => default;
        public int maxParticles { get; set; } = 1000;
        public Color startColor { get; set; } = Color.white;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        /// <summary>
        /// Always zero here, unlike Unity, which counts the live particles.
        /// </summary>
        public int particleCount => 0;
        public bool isPlaying => playing;

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) s.playing = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var s in Systems(withChildren)) s.playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        /// <summary>
        /// Makes nothing here, unlike Unity, which emits that many particles at once.
        /// </summary>
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }
}
