/*
 * Defines the data behind a player's walk. A move is an ordered list of per-step records, one per
 * tile, built by PlayerMovementHelper. Each record names the path tile index, the view tile, the
 * building type, an optional mingle tile type, the cop flag, whether it ends the walk and the
 * resources earned there. PlayerStepAnimationData is a serializable, read-only set of inspector
 * values for animating a step. It holds the animation type, step duration, delay after the step,
 * jump and rotation curves and camera shake on landing.
 */
using System.Collections.Generic;
using BoardKings.Path;
using System;
using BoardKings.GameCamera;
using BoardKings.Building;
using BoardKings.Board;
using BoardKings.Mingleboard.Data;
using BoardKings.Economy;
using UnityEngine;
using BoardKings.Player.Base;

namespace BoardKings.Player
{
    public class PlayerMoveData
    {
        public PlayerMoveData()
        {
            Steps = new List<PlayerStepMoveData>();
        }

        /// <summary>
        /// Created empty in the constructor; the private setter means callers add to this list
        /// rather than replace it.
        /// </summary>
        public List<PlayerStepMoveData> Steps { get; private set; }

    }

    public class PlayerStepMoveData : ITileStepData
    {
        public PlayerStepMoveData()
        {
        }

        public int PathTileIndex { get; set; }

        public IViewTile Tile { get; set; }

        public BuildingType BuildingType { get; set; }

        /// <summary>
        /// Null when the board had no mingle tile distribution at the time the step was built.
        /// </summary>
        public MingleTileType? MingleTileType { get; set; }

        public bool HasCop { get; set; }

        /// <summary>
        /// True only on the final step of a move; PlayerSteppedCommand uses it to tell a landing
        /// from a pass.
        /// </summary>
        public bool IsLastStep { get; set; }

        /// <summary>
        /// Pass-by bonuses for this step, plus the landing bonus if it is the last step.
        /// </summary>
        public BKResource ResourceEarned { get; set; }

        public int LayoutItemsCollected { get; set; }
    }

    [Serializable]
    public class PlayerStepAnimationData
    {
        public PlayerStepAnimationData()
        {
        }

        /// <summary>
        /// Serialized fields are set in the inspector and exposed only through getters, so code
        /// cannot change them.
        /// </summary>
        [SerializeField]
        private PlayerViewMovementAnimationType _animationType;

        public PlayerViewMovementAnimationType AnimationType
        {
            get { return _animationType; }
        }

        [SerializeField]
        private float _postStepDelay;

        public float PostStepDelay
        {
            get { return _postStepDelay; }
        }

        [SerializeField]
        private float _stepDuration;

        public float StepDuration
        {
            get { return _stepDuration; }
        }

        [SerializeField]
        private AnimationCurve _jumpCurve;
        [SerializeField]
        private bool _useCameraShake;
        [SerializeField]
        private CameraShakeData _shakeCameraOnLanding;
        [SerializeField]
        private AnimationCurve _verticalRotationCurve;
        [SerializeField]
        private AnimationCurve _horizontalRotationCurve;



        public AnimationCurve JumpCurve
        {
            get { return _jumpCurve; }
        }

        public AnimationCurve VerticalRotationCurve
        {
            get { return _verticalRotationCurve; }
        }

        public AnimationCurve HorizontalRotationCurve
        {
            get { return _horizontalRotationCurve; }
        }

        public bool UseCameraShake
        {
            get { return _useCameraShake; }
        }

        public CameraShakeData ShakeCameraOnLanding
        {
            get { return _shakeCameraOnLanding; }
        }
    }
}
