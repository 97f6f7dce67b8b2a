/*
 * Holds the new mayor view's serialized transition tuning and switches between normal and
 * transition movement speeds. InitializeAsDefault records the base MoveSpeed before initializing,
 * so ResetBunnyToDefault can restore it later. PrepareForTransition applies the serialized
 * mid-transition move speed and walk animation speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// View for the New Mayor
    /// </summary>
    public class NewMayorBunnyView : BaseDependencyBunnyView
    {
        #region Fields

        [SerializeField] private Vector3 _transitionBorderDirection;

        [SerializeField] private Vector3 _bunnyOffsetFromTransitionBorder;

        [SerializeField] private float _midTransitionSpeed;

        [SerializeField] private float _transitionWalkAnimationSpeed;

        /// <summary>
        /// Exposed as DistanceFromPlayer; the mediator uses it as the sideways offset to the
        /// player's left.
        /// </summary>
        [SerializeField] private float _distanceFromPlayerLeft;

        /// <summary>
        /// Stays 0 until InitializeAsDefault runs, so a reset before that sets the speed to 0.
        /// </summary>
        private float _defaultSpeed;
        #endregion

        #region Properties
        public override DependencyBunnyType BunnyType => DependencyBunnyType.NewMayor;

        public float DistanceFromPlayer => _distanceFromPlayerLeft;

        public Vector3 TransitionBorderDirection => _transitionBorderDirection;

        public Vector3 BunnyPositionRelativeToBorder => _bunnyOffsetFromTransitionBorder;
        #endregion

        #region Public Methods

        public override void InitializeAsDefault(IDependencyBunnyLocationProvider locationProvider, GameObject bunny = null,
             Action onLifecycleEnded = null, bool startAtPosition = false)
        {
            _defaultSpeed = MoveSpeed;
            base.InitializeAsDefault(locationProvider, bunny, onLifecycleEnded, startAtPosition);
        }

        public void ResetBunnyToDefault()
        {
            // Passes 1 where PrepareForTransition passes the transition walk animation speed.
            SetBunnySpeed(_defaultSpeed, 1);
        }

        public void PrepareForTransition()
        {
            SetBunnySpeed(_midTransitionSpeed, _transitionWalkAnimationSpeed);
        }
        #endregion
    }
}
