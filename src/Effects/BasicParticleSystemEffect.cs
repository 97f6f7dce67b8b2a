/*
 * Plays a pooled particle effect at a given pose and reports completion once the main system and
 * every observed system have stopped playing, judged by isPlaying rather than particle counts.
 * OnParticlesFinish fires once per Play and its subscribers are then dropped; CleanUp hides the
 * particle object and Initialize shows it again.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicParticleSystemEffect : MonoBehaviour, IEffect
    {
        [SerializeField] protected ParticleSystem _particleSystem;
        [SerializeField] private ParticleSystem[] _observerdParticleSystems;

        public event Action OnParticlesFinish;
        public bool IsPlaying { get; private set; }

        public void Play(Vector3 worldPosition, Quaternion rotation)
        {
            transform.position = worldPosition;
            transform.rotation = rotation;
            _particleSystem.Play();
            
            IsPlaying = true;
        }

        public void CleanUp()
        {
            // Unlike BasicEmitterEffect, this leaves the transform as it is.
            IsPlaying = false;
            OnParticlesFinish = null;
            _particleSystem.gameObject.SetActive(false);
        }

        public void Initialize()
        {
            _particleSystem.gameObject.SetActive(true);
        }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        private void Update()
        {
            if (!IsPlaying)
                return;

            // Finished only when no system is playing; an empty observed array leaves the main
            // system as the sole check.
            var playingParticles = false || _particleSystem.isPlaying;
            foreach (var ps in _observerdParticleSystems)
            {
                playingParticles = playingParticles || ps.isPlaying;
            }

            if (!playingParticles)
            {
                IsPlaying = false;
                OnParticlesFinish.SafeInvoke();
                OnParticlesFinish = null;
            }
        }
    }
}
