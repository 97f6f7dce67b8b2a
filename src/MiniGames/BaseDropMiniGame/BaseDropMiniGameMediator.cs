/*
 * Connects a BaseDropMiniGameView's signals to the camera, the engage button and game-wide
 * signals. Registration sets the view's mediator flag, which lets the view's initialization
 * coroutine continue. On initialization the mediator locks input and moves the view's UI into the
 * main canvas. For interactive games it also flies the camera in, unlocks input half a second
 * after the move ends, and hides the engage button until pre-finish. The same register and remove
 * pair runs when the object is taken from or returned to the fast pool.
 */
using BoardKings.Dice.Signals;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.UICanvas;
using BoardKings.MiniGames.EngageButton;
using BoardKings.MiniGames.Signals;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using strange.extensions.signal.api;
using System.Collections;
using UnityEngine;

namespace BoardKings.MiniGames.BaseDropMiniGame {
	public abstract class BaseDropMiniGameMediator : Mediator, IFastPoolItem {
		/// <summary>
		/// Seconds between the end of the camera move and the point where taps are accepted.
		/// </summary>
		private const float MINIGAME_INPUT_LOCK_DELAY = 0.5f;

		[Inject]
		public IMainUICanvas MainUICanvas { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public IEngageButtonService EngageButtonService { get; private set; }

		[Inject]
		public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

		[Inject]
		public MiniGameFinishedSignal MiniGameFinishedSignal { get; private set; }

		protected abstract BaseDropMiniGameView MediatedMiniGameView { get; }

		/// <summary>
		/// Kept so that pre-finish pops exactly the state instance that
		/// InitializeMiniGameInteractiveElements pushed.
		/// </summary>
		private IEngageButtonState _currentEngageButtonState;

		protected BaseDropMiniGameMediator() { }

		public override void OnRegister() {
			MediatedMiniGameView.MiniGameEvent.AddListener(OnMiniGameEvent);
			MediatedMiniGameView.MiniGameInitialized.AddListener(OnMiniGameInitialized);
			MediatedMiniGameView.MiniGamePreFinished.AddListener(OnMiniGamePreFinished);
			MediatedMiniGameView.SetMediatorInitialized(true);

			StartAttackDiceFlowSignal.AddListener(StartAnimation);
		}

		public override void OnRemove() {
			// Cleared first, so a view still waiting in its initialization coroutine does not go
			// on while listeners are being removed.
			MediatedMiniGameView.SetMediatorInitialized(false);
			MediatedMiniGameView.MiniGameEvent.RemoveListener(OnMiniGameEvent);
			MediatedMiniGameView.MiniGameInitialized.RemoveListener(OnMiniGameInitialized);
			MediatedMiniGameView.MiniGamePreFinished.RemoveListener(OnMiniGamePreFinished);
			StartAttackDiceFlowSignal.RemoveListener(StartAnimation);
		}

		private void OnMiniGameInitialized() {
			DisableMiniGameInput();
			MediatedMiniGameView.BorrowUI(MainUICanvas.Canvas);

			if (MediatedMiniGameView.IsInteractive) {
				InitializeMiniGameInteractiveElements();
			}
		}

		private void InitializeMiniGameInteractiveElements() {
			BoardKings.Utils.Line line = MediatedMiniGameView.GetCameraLook();
			MoveCameraData moveCameraData = new MoveCameraData {
				WorldPosition = line.Point1,
				LookAt = line.Point2
			};

			GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
			// AddOnce ties the input unlock to this single completion of the camera move.
			GameCameraService.MoveCameraFinished.AddOnce(EnableDelayedMiniGameInput);

			_currentEngageButtonState = new InvisibleEngageButtonState();
			EngageButtonService.EngageButtonPushStateSignal.Dispatch(_currentEngageButtonState);
		}

		private IEnumerator EnableDelayedMiniGameInputCoro(float delay) {
			yield return new WaitForSeconds(delay);
			EnabledMiniGameInput();
		}

		private void EnableDelayedMiniGameInput() {
			StartCoroutine(EnableDelayedMiniGameInputCoro(MINIGAME_INPUT_LOCK_DELAY));
		}

		private void DisableMiniGameInput() {
			MediatedMiniGameView.IsInputDisabled = true;
		}

		private void EnabledMiniGameInput() {
			MediatedMiniGameView.IsInputDisabled = false;
		}

		/// <summary>
		/// Non-interactive games never moved the camera or pushed a button state, so nothing is
		/// undone and MiniGameFinishedSignal is not dispatched for them.
		/// </summary>
		private void OnMiniGamePreFinished() {
			if (MediatedMiniGameView.IsInteractive) {
				GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
				EngageButtonService.EngageButtonPopStateSignal.Dispatch(_currentEngageButtonState);
				_currentEngageButtonState = null;
				MiniGameFinishedSignal.Dispatch();
			}
		}

		private void OnMiniGameEvent() {
			GameCameraService.ShakeCamera.Dispatch(MediatedMiniGameView.ActionShake);
		}

		/// <summary>
		/// Interactive games wait here for the attack dice flow to start them, while
		/// non-interactive games start themselves from the view.
		/// </summary>
		private void StartAnimation(IBaseSignal baseSignal, object[] objects) {
			if (!MediatedMiniGameView.IsInteractive) {
				return;
			}

			MediatedMiniGameView.StartMiniGame();
		}

		public void OnFastInstantiate() {
			OnRegister();
		}

		/// <summary>
		/// Besides unsubscribing, this resets the view so the pooled instance starts clean on its
		/// next use.
		/// </summary>
		public void OnFastDestroy() {
			OnRemove();
			MediatedMiniGameView.Reset();
		}
	}
}
