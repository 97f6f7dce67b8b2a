/*
 * Runs the engage button's state machine as a stack of IEngageButtonState objects. Push, pop and
 * change requests arrive as signals from IEngageButtonService, and each transition calls OnExit on
 * the outgoing state and OnEnter on the incoming one. The top state's OnUpdate is ticked every
 * frame. The mediator also forwards multiplier changes, board loads and updates, and "something
 * big happened" events to the injected EngageButtonView, and opens the multiplier panel on
 * charge-button clicks. Every listener added in OnRegister is removed again in OnRemove.
 */
using System.Collections.Generic;

using BoardKings.Board;
using BoardKings.Player.Profile;
using BoardKings.Services;

using MideRel.Logs;

using strange.extensions.mediation.impl;

using Utils.GUI;

namespace BoardKings.EngageButton
{
	public class EngageButtonMediator : Mediator, IEngageButton
	{
		private const string POP_FAILED = "Not authorized to pop state, current state is not {0}, it is {1}";

		/// <summary>
		/// Token returned by the registration in OnRegister; OnRemove passes it back to unregister.
		/// </summary>
		private string _somethingBigHappendToken;

		/// <summary>
		/// The top of the stack is the active state, and CurrentState returns null when the stack
		/// is empty.
		/// </summary>
		private readonly Stack<IEngageButtonState> _stateStack = new Stack<IEngageButtonState>();

		[Inject]
		public Board.Signals.BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
		[Inject]
		public Board.Signals.BoardDataUpdatedSignal BoardDataUpdatedSignal { get; private set; }
		[Inject]
		public IBoardModel BoardModel { get; private set; }
		[Inject]
		public IEngageButtonService EngageButtonService { get; private set; }
		[Inject]
		public Services.IMultiplierService MultiplierService { get; private set; }
		[Inject]
		public EngageButtonView MediatedEngageButtonView { get; private set; }
		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }
		[Inject]
		public Logs.IBKLoggingService BKLoggingService { get; private set; }
		[Inject]
		public Services.IPlayerEngagementService PlayerEngagementService { get; private set; }
		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }
		[Inject]
		public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }
		[Inject]
		public Multipliers.Signals.ChangeMultiplierPanelVisibility ChangeMultiplierPanelVisibility { get; private set; }

		public IEngageButtonState CurrentState
		{
			get { return _stateStack.Count == 0 ? null : _stateStack.Peek(); }
		}

		public override void OnRegister()
		{
			base.OnRegister();
			EngageButtonService.EngageButtonChangeStateSignal.AddListener(ChangeState);
			EngageButtonService.EngageButtonPopStateSignal.AddListener(PopState);
			EngageButtonService.EngageButtonPushStateSignal.AddListener(PushState);
			EngageButtonService.EngageButtonRequestReleaseSignal.AddListener(OnEngageButtonRequestRelease);
			MediatedEngageButtonView.ChargedButtonClicked.AddListener(OnChargeButtonClicked);
			BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
			BoardDataUpdatedSignal.AddListener(OnBoardDataUpdated);
			MultiplierService.ChangedMultiplierSignal.AddListener(ChangedMultiplier);
			MultiplierService.ServiceInitializedSignal.AddListener(ChangedMultiplier);
			
			// Hands the view the logger and screen manager it later uses to log missing visual
			// presets and to size the Amanda bar.
			MediatedEngageButtonView.Initialize(BKLoggingService, CanvasScreenManager);

			// Every Opened event except one for a card makes the view request a release, so a
			// press held while something opens is let go.
			_somethingBigHappendToken = SomethingBigHappenedService.RegisterToAllEventsExceptSome(
				SomethingBigHappenedActionType.Opened,
				new List<SomethingBigHappenedType>() { SomethingBigHappenedType.Card },
				OnSomethingBigHappened
				);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			BoardDataUpdatedSignal.RemoveListener(OnBoardDataUpdated);
			BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
			EngageButtonService.EngageButtonChangeStateSignal.RemoveListener(ChangeState);
			EngageButtonService.EngageButtonPopStateSignal.RemoveListener(PopState);
			EngageButtonService.EngageButtonPushStateSignal.RemoveListener(PushState);
			EngageButtonService.EngageButtonRequestReleaseSignal.RemoveListener(OnEngageButtonRequestRelease);
			MediatedEngageButtonView.ChargedButtonClicked.RemoveListener(OnChargeButtonClicked);
			MultiplierService.ChangedMultiplierSignal.RemoveListener(ChangedMultiplier);
			MultiplierService.ServiceInitializedSignal.RemoveListener(ChangedMultiplier);

			SomethingBigHappenedService.UnregisterToAllEventsByToken(_somethingBigHappendToken);
		}

		private void OnSomethingBigHappened(SomethingBigHappenedActionType whatHappened, SomethingBigHappenedType toWhat)
		{
			MediatedEngageButtonView.RequestRelease();
		}

		private void OnBoardDataLoaded(Board.Data.BoardData boardData, bool isReload)
		{
			UpdateAmandaBoardData();
		}

		private void OnBoardDataUpdated()
		{
			UpdateAmandaBoardData();
		}

		private void UpdateAmandaBoardData()
		{
			// Owner data reaches the Amanda bar only on another player's board; loads and updates
			// of the player's own board are ignored.
			if (BoardModel.IsOwnBoard)
			{
				return;
			}

			MediatedEngageButtonView.UpdateAmandaBarData(BoardModel.BoardOwner, ProfilePictureProvider);
		}

		private void OnEngageButtonRequestRelease()
		{
			MediatedEngageButtonView.RequestRelease();
		}

		public void PushState(IEngageButtonState nextState)
		{
			// The new state is pushed before the old one's OnExit runs, so CurrentState already
			// returns the new state during both callbacks. With A on top, PushState(B) calls
			// A.OnExit(B) and then B.OnEnter(this, view, A), and A stays beneath B.
			IEngageButtonState previousState = CurrentState;
			_stateStack.Push(nextState);

			if (previousState != null)
			{
				previousState.OnExit(nextState);
			}

			nextState.OnEnter(this, MediatedEngageButtonView, previousState);
			// Every push, pop and change closes the multiplier panel.
			ShowHideMultipliers(false);
		}

		public void PopState(IEngageButtonState currentState)
		{
			// Only the state on top may pop itself; a stale caller is logged as an error and
			// nothing changes.
			if (currentState != CurrentState)
			{
				BKLoggingService.Log(string.Format(POP_FAILED, currentState, CurrentState), LogLevelType.Error);
				return;
			}

			if (_stateStack.Count == 0)
			{
				BKLoggingService.Log("EngageButtonMediator: Cannot pop state from stack - no states in the stack.", LogLevelType.Error);
				return;
			}

			IEngageButtonState previousState = _stateStack.Pop();
			// Popping B off [A, B] re-enters A with B as its previous state; popping the last
			// state leaves no active state, so no OnEnter runs.
			IEngageButtonState nextState = _stateStack.Count == 0 ? null : _stateStack.Peek();

			previousState.OnExit(nextState);

			if (nextState != null)
			{
				nextState.OnEnter(this, MediatedEngageButtonView, previousState);
			}

			ShowHideMultipliers(false);
		}

		public void ChangeState(IEngageButtonState currentState, IEngageButtonState nextState)
		{
			// The currentState argument is not consulted here. Whatever is on top gets
			// OnExit(nextState), states beneath it are cleared without OnExit, and nextState
			// becomes the only entry; a null nextState just empties the stack.
			IEngageButtonState previousState = null;
			if (_stateStack.Count > 0)
			{
				previousState = _stateStack.Pop();
				previousState.OnExit(nextState);
			}

			_stateStack.Clear();
			if (nextState != null)
			{
				_stateStack.Push(nextState);
				nextState.OnEnter(this, MediatedEngageButtonView, previousState);
			}
			ShowHideMultipliers(false);
		}

		private void ChangedMultiplier()
		{
			// The view only gets a multiplier once the service reports multipliers as available;
			// this runs on both change and initialization signals.
			if (!MultiplierService.MultipliersAvailable)
			{
				return;
			}
			
			MediatedEngageButtonView.SetMultiplierState(MultiplierService.CurrentMultiplier);
		}

		private void Update()
		{
			// Only the top state is ticked, so states lower in the stack are paused until it is
			// popped.
			if (CurrentState != null)
			{
				CurrentState.OnUpdate();
			}
		}

		private void OnChargeButtonClicked()
		{
			// Clicks are ignored while the player is engaged; otherwise the panel opens and stays
			// open until the next state transition closes it.
			if (PlayerEngagementService.IsPlayerEngaged)
			{
				return;
			}

			ShowHideMultipliers(true);
		}

		private void ShowHideMultipliers(bool show)
		{
			ChangeMultiplierPanelVisibility.Dispatch(show);
		}
	}
}
