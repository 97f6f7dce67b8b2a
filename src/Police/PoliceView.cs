/*
 * Moves one police car along a path and reports the start and end of that movement through two
 * events that PoliceMediator handles. StartMoveSequence runs the movement as a coroutine on this
 * object. Disabling the car, which both ToggleVisiblity(false) and destroying do, raises the
 * finish event with _endPathTileIndex.
 */
using System;
using System.Collections.Generic;
using BoardKings.Path.Data;
using BoardKings.Scriptables;
using BoardKings.Utils.Animations;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public partial class PoliceView : View
    {
        public event Action<int> OnPoliceFinishTweensSequence;

        public event Action OnPoliceStartTweensSequence;

        [SerializeField] private Transform _sirenTransform;

        [SerializeField] private Animator _animator;
        
        /// <summary>
        /// Animator parameter hash computed once and shared by all cars.
        /// </summary>
        private static readonly int TurnHash = Animator.StringToHash("Turn");
        
        [SerializeField] private Jumper _jumper;
        
        public int PathTileIndex { get; set; }

        private int _endPathTileIndex;

        public void StartMoveSequence(List<PathTileViewData> tiles, ScriptableStepAnimationData animationData)
        {
            StartCoroutine(StartMoveSequenceRoutine(tiles, animationData));
        }

        public void SetPoliceCarRemote(bool isRemote)
        {
            // The siren object is shown only for cars on another player's board.
            _sirenTransform.gameObject.SetActive(isRemote);
        }

        public void ToggleVisiblity(bool visible)
        {
            gameObject.SetActive(visible);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            OnPoliceFinishTweensSequence.SafeInvoke(_endPathTileIndex);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }
    }
}
