/*
 * Places a pooled particle effect, emits a one-off burst, then polls each frame until the main
 * system and its first collision sub-emitter hold no particles, raising OnParticlesFinish once and
 * dropping its subscribers. CleanUp also resets the transform and hides the particle object;
 * Initialize shows it again.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicEmitterEffect : MonoBehaviour, IEffect
    {
        [SerializeField] private ParticleSystem _particleSystem;

        public event Action OnParticlesFinish;
        public bool IsPlaying { get; private set; }

        public void Emit(int particleAmount, Vector3 worldPosition, Quaternion rotation)
        {
            transform.position = worldPosition;
            transform.rotation = rotation;
            _particleSystem.Emit(particleAmount);
            
            // Set after the burst, so the finish check starts in a following Update; a burst of 0
            // particles finishes on that first check.
            IsPlaying = true;
        }

        public void CleanUp()
        {
            OnParticlesFinish = null;
            _particleSystem.gameObject.SetActive(false);
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            
            IsPlaying = false;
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

            if (_particleSystem.particleCount == 0)
            {
                //Checking if there particles in the collide subemitter
                if (_particleSystem.subEmitters.collision0 != null)
                {
                    if (_particleSystem.subEmitters.collision0.particleCount > 0)
                    {
                        //there particles in the collide subemitter, need to wait before dispose
                        return;
                    }
                }
                
                IsPlaying = false;
                OnParticlesFinish.SafeInvoke();
                // Cleared after invoking so the event fires once per burst.
                OnParticlesFinish = null;
            }
        }
    }
}
