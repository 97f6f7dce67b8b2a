/*
 * Shared behaviour for engage button states. On entry it takes the view and makes it interactable.
 * On each update it fires the press handler when the view reports a press outside a one-second
 * cooldown, and on exit it drops the view. After a press it waits once for the local player's
 * movement start and then movement complete signals, switching the view to the Roll visual and
 * back to Idle. The press effect is skipped while that turn is running.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public abstract class BaseEngageButtonState : IEngageButtonState
    {
        private const float PRESS_COOLDOWN_DURATION = 1.0f;

        public readonly Signal OnEnterSignal = new Signal();
        public readonly Signal OnExitSignal = new Signal();

        protected EngageButtonView _view;

        private Action _pressHandler;
        private readonly EngageButtonVisualType _targetVisualType;

        private ILocalPlayerService _localPlayerService;
        
        private bool _inTurn = false;

        public BaseEngageButtonState(Action onPressHandler, EngageButtonVisualType targetVisualType, ILocalPlayerService localPlayerService)
        {
            _pressHandler = onPressHandler;
            _targetVisualType = targetVisualType;
            _localPlayerService = localPlayerService;
        }

        /// <summary>
        /// For example, a press at Time.time 10.0 keeps this true until Time.time reaches 11.0.
        /// Because LastPressTime starts at 0, presses are also blocked during the first second of
        /// play.
        /// </summary>
        public bool IsOnCooldown => Time.time - PRESS_COOLDOWN_DURATION < LastPressTime;

        public float LastPressTime { get; private set; }

        public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
        {
            OnEnterSignal.Dispatch();
            _view = engageButtonView;
            _view.IsInteractable = true;
        }

        public override void OnExit(IEngageButtonState nextState)
        {
            OnExitSignal.Dispatch();
            _view = null;
        }

        public override void OnUpdate()
        {
            // The press is polled here, so the cooldown is what limits repeated firing.
            if (_view.IsPressed && !IsOnCooldown)
            {
                CallPressHandler();
            }
        }

        protected virtual void CallPressHandler()
        {
            if (!_inTurn)
            {
                _view.PlayPressEffect();
            }

            _pressHandler.SafeInvoke();
            LastPressTime = Time.time;
            // AddOnce subscribes for a single dispatch, which starts the turn tracking in
            // OnTurnStart.
            _localPlayerService.PlayerMovementStartSignal.AddOnce(OnTurnStart);
        }

        private void OnTurnStart()
        {
            // OnExit sets _view to null, so turn signals that arrive after the state is left
            // change nothing.
            if (!_view)
            {
                return;
            }

            // _inTurn stays true until movement completes, which keeps CallPressHandler from
            // playing the press effect for presses made during the turn.
            _inTurn = true;
            _localPlayerService.PlayerMovementCompleteSignal.AddOnce(OnTurnComplete);
            _view.SetVisualState(EngageButtonVisualType.Roll, false);
        }

        private void OnTurnComplete()
        {
            if (!_view)
            {
                return;
            }

            _inTurn = false;
            _view.SetVisualState(EngageButtonVisualType.Idle, false);
        }
    }
}
