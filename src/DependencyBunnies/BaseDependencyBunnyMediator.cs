
/*
 * Base mediator that places a dependency bunny view on the board and keeps its quest panel entry
 * shown or hidden. OnRegister subscribes to the view's lifecycle and bunny signals and to board
 * and cutscene signals, and OnRemove removes the same listeners. Visibility is recomputed on each
 * bunny change and at cutscene start and end. The quest entry is hidden while a bunny is changing
 * position.
 */
using strange.extensions.mediation.impl;

using UnityEngine;

using BoardKings.Board.Signals;
using BoardKings.Board;
using BoardKings.Cutscenes.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Cutscenes.Action;
using BoardKings.Quests;

namespace BoardKings.DependencyBunnies
{
	public abstract class BaseDependencyBunnyMediator : Mediator, IDisplayBorrower
	{
		[Inject] public ICutsceneSystem CutsceneSystem { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IDisplayManager DisplayManager { get; private set; }
		[Inject] public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
		[Inject] public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }
		[Inject] public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }

		public abstract BaseDependencyBunnyView MediatedView
		{
			get;
		}

		/// <summary>
		/// Keeps initialization from running twice when the view was already initialized before
		/// registration.
		/// </summary>
		private bool _wasInitialized;

		public override void OnRegister()
		{
			MediatedView.OnInitialized.AddListener(OnViewInitialized);
			MediatedView.OnLifecycleEndedSignal.AddListener(OnLifecycleEnded);
			MediatedView.BunnyChangedSignal.AddListener(SetQuestVisibilty);
			MediatedView.BunnyChangingSignal.AddListener(OnBunnyPositionChanging);
			BoardCreationFinishedSignal.AddListener(OnBoardCreated);
			CutsceneHasStartPlayingSignal.AddListener(SetQuestVisibilty);
			CutsceneHasEndedSignal.AddListener(SetQuestVisibilty);

			// Catches a view that finished initializing before this mediator was listening to
			// OnInitialized.
			if (MediatedView.IsInitialized && !_wasInitialized)
			{
				OnViewInitialized(MediatedView.StartAtPosition);
			}

			base.OnRegister();
		}

		public override void OnRemove()
		{
			MediatedView.OnInitialized.RemoveListener(OnViewInitialized);
			MediatedView.OnLifecycleEndedSignal.RemoveListener(OnLifecycleEnded);
			MediatedView.BunnyChangedSignal.RemoveListener(SetQuestVisibilty);
			MediatedView.BunnyChangingSignal.RemoveListener(OnBunnyPositionChanging);
			BoardCreationFinishedSignal.RemoveListener(OnBoardCreated);
			CutsceneHasStartPlayingSignal.RemoveListener(SetQuestVisibilty);
			CutsceneHasEndedSignal.RemoveListener(SetQuestVisibilty);
			base.OnRemove();
		}

		protected virtual void OnBoardCreated()
		{
			// When the toggle reports false, the bunny is left unplaced and its quest is left
			// untouched.
			if (!MediatedView.ToggleShowHideByBoardOwnership(BoardModel.IsOwnBoard))
			{
				return;
			}

			// After board creation the bunny snaps to its end location without animating.
			MoveBunny(false);
			SetQuestVisibilty();
		}

		protected virtual bool ShouldShowQuest()
		{
			// Quests show only on the player's own board, outside a transition and outside a
			// cutscene; if any one condition fails, the quest is hidden.
			return BoardModel.IsOwnBoard && !PlayerModel.IsInTransition && !CutsceneSystem.IsCutscenePlaying;
		}

		protected void SetQuestVisibilty()
		{
			DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this,
				(displayer) =>
				{
					if (ShouldShowQuest())
					{
						displayer.ShowBunnyQuest(MediatedView.BunnyType, MediatedView.BunnyTransform);
					}
					else
					{
						displayer.HideBunnyQuest(MediatedView.BunnyType);
					}
				});
		}

		protected virtual void MoveBunny(bool shouldAnimate)
		{
			// The bunny animates only on the player's own board; otherwise it jumps to
			// EndLocation. Idle animations start after the move promise resolves, or at once when
			// the bunny snaps.
			if (BoardModel.IsOwnBoard && shouldAnimate)
			{
				MediatedView.MoveBunny(MediatedView.StartLocation, MediatedView.EndLocation)
					.Then(() => MediatedView.PlayIdleAnimations());
			}
			else
			{
				MediatedView.SetPosition(MediatedView.EndLocation);
				MediatedView.PlayIdleAnimations();
			}
		}

		protected virtual void OnViewInitialized(bool startOnPosition)
		{
			_wasInitialized = true;
			// A view that starts on position is snapped into place; one that does not walks from
			// StartLocation to EndLocation.
			MoveBunny(!startOnPosition);
		}

		protected virtual void OnLifecycleEnded()
		{
			MediatedView.ToggleShowHideByBoardOwnership(BoardModel.IsOwnBoard);
		}

		private void OnBunnyPositionChanging()
		{
			// Hides the quest while the bunny is changing; BunnyChangedSignal then re-evaluates it
			// through SetQuestVisibilty.
			DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this,
				(displayer) => displayer.HideBunnyQuest(MediatedView.BunnyType));
		}
	}
}
