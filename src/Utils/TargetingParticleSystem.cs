/*
 * Pulls the live particles of the attached ParticleSystem toward a target point every frame, both
 * in play mode and, through ExecuteInEditMode, in the editor. Update reads the particles into a
 * cached buffer, moves each one a fixed step with Vector3.MoveTowards, optionally kills those
 * within the distance threshold, and writes the buffer back.
 */
using UnityEngine;

namespace BoardKings.Utils
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(ParticleSystem))]
    public class TargetingParticleSystem : MonoBehaviour
    {

        [Tooltip("Target position for the particles")]
        [SerializeField]
        private Vector3 _targetPosition;

        public Vector3 TargetPosition
        {
            get
            {
                return _targetPosition;
            }
            set
            {
                this._targetPosition = value;
            }
        }

        [Tooltip("Attaction speed")]
        [SerializeField]
        private float _targetingFactor;

        [Tooltip("Destroy particles when they reach the target position")]
        [SerializeField]
        private bool _destroyAtTarget;

        [Tooltip("Distance threshold from the target")]
        [SerializeField]
        private float _targetDistanceThreshold;

        private ParticleSystem _particleSystem;

        private ParticleSystem.Particle[] _particles;


        /// <summary>
        /// The step is _targetingFactor × fixedDeltaTime whatever the frame's length, and
        /// MoveTowards never overshoots; for example a factor of 10 with fixedDeltaTime 0.02 moves
        /// 0.2 units, or stops exactly at the target.
        /// </summary>
        private Vector3 GetUpdatedPosition(Vector3 position)
        {
            return Vector3.MoveTowards(position, this._targetPosition,
                this._targetingFactor * Time.fixedDeltaTime);
        }

        /// <summary>
        /// The buffer is sized once, from maxParticles at first use, and GetParticles copies no
        /// more particles than the buffer holds.
        /// </summary>
        private void CacheComponentsIfRequired()
        {
            if (this._particleSystem == null)
            {
                this._particleSystem = GetComponent<ParticleSystem>();
            }

            if (this._particles == null)
            {
                this._particles = new ParticleSystem.Particle[this._particleSystem.maxParticles];
            }
        }

        private void Update()
        {
            CacheComponentsIfRequired();

            var particleCount = this._particleSystem.GetParticles(this._particles);

            for (int i = 0; i < particleCount; ++i)
            {
                this._particles[i].position = GetUpdatedPosition(this._particles[i].position);

                if (_destroyAtTarget &&
                    Vector3.Distance(this._particles[i].position, this._targetPosition) <= this._targetDistanceThreshold)
                {
                    // A negative remaining lifetime makes the system remove the particle once
                    // SetParticles applies it.
                    this._particles[i].lifetime = -1;
                }
            }

            // Only the first particleCount entries are written back.
            this._particleSystem.SetParticles(this._particles, particleCount);
        }
    }
}
