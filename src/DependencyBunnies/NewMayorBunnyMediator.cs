/*
 * Keeps the new mayor companion beside the local player: outside layout transitions the base class
 * moves it, and during a transition this mediator moves it itself. OnRegister subscribes to six
 * signals (transition begun and ended, transition dice flow, board moved, player jump and player
 * stepped), and OnRemove unsubscribes the same six. While the player model reports a transition,
 * base movement is skipped and the mayor is placed from these signals instead. Dice steps become a
 * path offset to the player's left, board moves and the last step snap it into place, and jumps
 * land it beside the player. _lastMayorOffset carries the last path offset over to the board-move
 * handler.
 */
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Dice.Signals;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Layouts;
using MideRel.Extensions;
using BoardKings.Board.Signals;

namespace BoardKings.DependencyBunnies
{
    public class NewMayorBunnyMediator : BaseDependencyBunnyMediator
    {
        /// <summary>
        /// Left-hand offset of the final step in the most recent FollowPath call;
        /// OnTransitionBoardMoved adds it to the player's new position, so it stays zero until a
        /// path with steps has been followed.
        /// </summary>
        private Vector3 _lastMayorOffset;

        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public NewMayorBunnyView NewMayorBunnyView { get; private set; }

        [Inject]
        public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }

        [Inject]
        public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }

        [Inject]
        public StartTransitionDiceFlowSignal StartTransitionDiceFlowSignal { get; private set; }

        [Inject]
        public TransitionBoardHasMovedSignal TransitionBoardHasMovedSignal { get; private set; }

        [Inject]
        public TransitionPlayerSteppedSignal TransitionPlayerSteppedSignal { get; private set; }

        public override BaseDependencyBunnyView MediatedView => NewMayorBunnyView;

        public override void OnRegister()
        {
            TransitionHasBegunSignal.AddListener(OnTransitionBegun);
            TransitionHasEndedSignal.AddListener(OnTransitionEnded);
            StartTransitionDiceFlowSignal.AddListener(OnTransitionDiceThrown);
            TransitionBoardHasMovedSignal.AddListener(OnTransitionBoardMoved);
            LocalPlayerService.JumpToWorldPositionSignal.AddListener(OnPlayerJump);
            TransitionPlayerSteppedSignal.AddListener(OnTransitionPlayerStepped);
            base.OnRegister();
        }

        /// <summary>
        /// Removes every listener added in OnRegister, so a removed mediator stops reacting to
        /// transition signals.
        /// </summary>
        public override void OnRemove()
        {
            TransitionHasBegunSignal.RemoveListener(OnTransitionBegun);
            TransitionHasEndedSignal.RemoveListener(OnTransitionEnded);
            StartTransitionDiceFlowSignal.RemoveListener(OnTransitionDiceThrown);
            TransitionBoardHasMovedSignal.RemoveListener(OnTransitionBoardMoved);
            LocalPlayerService.JumpToWorldPositionSignal.RemoveListener(OnPlayerJump);
            TransitionPlayerSteppedSignal.RemoveListener(OnTransitionPlayerStepped);
            base.OnRemove();
        }

        /// <summary>
        /// Skips base movement while in transition, so only the transition handlers below place the
        /// mayor.
        /// </summary>
        protected override void MoveBunny(bool shouldAnimate)
        {
            // during a transition the mayor follows the path given by the transition dice flow
            if (PlayerModel.IsInTransition)
            {
                return;
            }
            base.MoveBunny(shouldAnimate);
        }

        /// <summary>
        /// When the view starts mid-transition it only gets transition speeds, and startOnPosition
        /// is ignored; base initialization runs only outside a transition.
        /// </summary>
        protected override void OnViewInitialized(bool startOnPosition)
        {
            if (PlayerModel.IsInTransition)
            {
                NewMayorBunnyView.PrepareForTransition();
                return;
            }
            base.OnViewInitialized(startOnPosition);
        }

        private void OnPlayerJump(PlayerJumpToPositionData jumpData)
        {
            // Jumps outside a transition are left to base movement.
            if (!PlayerModel.IsInTransition)
            {
                return;
            }
            // Uses the mediator's own facing when the jump carries no direction.
            Vector3 forward = jumpData.Forward.HasValue ? jumpData.Forward.Value : transform.forward;
            // Negated up-cross-forward gives the left side; e.g. forward (0,0,1): up × forward =
            // (1,0,0), negated to (-1,0,0).
            Vector3 left = -Vector3.Cross(Vector3.up, forward.normalized);
            Vector3 leftPos = left * NewMayorBunnyView.DistanceFromPlayer;
            // The jump starts at the bunny's current position and ends DistanceFromPlayer to the
            // left of the player's landing point.
            MediatedView.JumpBunny(transform.position,jumpData.ToPosition + leftPos, forward);
        }

        /// <summary>
        /// Switches the view to transition speeds and refreshes quest visibility as the transition
        /// starts.
        /// </summary>
        private void OnTransitionBegun()
        {
            NewMayorBunnyView.PrepareForTransition();
            SetQuestVisibilty();
        }

        private void OnTransitionEnded()
        {
            MediatedView.EndLifecycle();
        }

        private void OnTransitionDiceThrown(TransitionThrowDiceResponse diceResponse)
        {
            // Null move data or no steps leaves the mayor where it is and keeps _lastMayorOffset
            // unchanged.
            if (diceResponse.MoveData == null || diceResponse.MoveData.Steps.IsNullOrEmpty())
            {
                return;
            }
            FollowPath(diceResponse.MoveData.Steps);
        }

        private void FollowPath(List<PlayerWorldPositionStepMoveData> playerSteps)
        {
            // convert the player steps to our mayor steps
            var mayorSteps = new List<BaseDependencyBunnyView.BunnyPathPoint>();
            // The path starts with the mayor's current pose, so movement begins from where it
            // stands.
            mayorSteps.Add(new BaseDependencyBunnyView.BunnyPathPoint() { Point = transform.position, EndRotation = transform.rotation } );

            for (int i = 0; i < playerSteps.Count; i++)
            {
                var step = playerSteps[i];
                // get the left vector
                var left = (step.Direction * Vector3.left) * NewMayorBunnyView.DistanceFromPlayer;
                mayorSteps.Add(new BaseDependencyBunnyView.BunnyPathPoint()
                    { Point = step.StepPosition + step.PositionOffset + left, EndRotation = step.Direction } );
                // Overwritten on every step, so after the loop it holds the last step's offset.
                _lastMayorOffset = left;
            }
            MediatedView.MoveBunnyOnPath(mayorSteps);
        }

        private void OnTransitionBoardMoved(Vector3 newPlayerPosition)
        {
            // Keeps the current rotation and moves only the position.
            MediatedView.SetPosition(newPlayerPosition + _lastMayorOffset, transform.rotation);
        }

        private void OnTransitionPlayerStepped(PlayerWorldPositionStepMoveData stepData)
        {
            // Only the last step snaps the mayor into place; earlier steps are covered by the path
            // from FollowPath.
            if (stepData == null || !stepData.IsLastStep)
            {
                return;
            }
            Vector3 left = (stepData.Direction * Vector3.left) * NewMayorBunnyView.DistanceFromPlayer;
            // Same point FollowPath computes for a step, with the step's direction as rotation.
            MediatedView.SetPosition(stepData.StepPosition + stepData.PositionOffset + left, stepData.Direction);
        }
    }
}
