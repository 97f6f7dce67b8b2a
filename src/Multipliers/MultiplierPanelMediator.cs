/*
 * Connects the multiplier panel view to the multiplier and progression services. It builds the
 * panel's buttons once multiplier settings exist, adds buttons as the player levels up, and opens
 * or closes the panel when a global visibility signal arrives. A chosen button becomes the
 * service's current multiplier and closes the panel. Each open and close sends analytics, and the
 * multiplier recorded at opening lets the close event report whether it changed. OnRemove removes
 * the same eight listeners that OnRegister adds.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Back;
using BoardKings.Board.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LevelUp.Signals;
using BoardKings.Multipliers.Signals;
using BoardKings.Player;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using strange.extensions.mediation.impl;

namespace BoardKings.Multipliers
{
	public class MultiplierPanelMediator : Mediator
	{
		[Inject] public MultiplierPanelView MediatedView { get; private set; }
		[Inject] public IMultiplierService MultiplierService { get; private set; }
		[Inject] public IProgressionService ProgressionService { get; private set; }
		[Inject] public IDisplayManager DisplayManager { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
		[Inject] public BoardInitializedSignal BoardInitializedSignal { get; private set; }
		[Inject] public PreLevelUpSignal PreLevelUpSignal { get; private set; }
		[Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IBackManager BackManager { get; private set; }
		[Inject] public ChangeMultiplierPanelVisibility ChangeMultiplierPanelVisibility { get; private set; }
		[Inject] public MultiplierPanelVisibilityChangingSignal MultiplierPanelVisibilityChangingSignal { get; private set; }

		/// <summary>
		/// Becomes true after the first full button build; from then on, initialization and
		/// progression callbacks only run the incremental level-up path.
		/// </summary>
		private bool _levelInitialized;
		/// <summary>
		/// The level the buttons were last built or updated for; a mismatch with the progression
		/// level means a level-up still needs to be applied.
		/// </summary>
		private int _currentLevel;
		/// <summary>
		/// Multiplier value captured when the panel opens, so closing can tell whether the player
		/// changed it.
		/// </summary>
		private int _onOpenMultiplier;

		public override void OnRegister()
		{
			ChangeMultiplierPanelVisibility.AddListener(ShowHidePanel);
			MediatedView.OnMultiplierChosenSignal.AddListener(OnMultiplierChosen);
			MediatedView.OnInfoButtonPressedSignal.AddListener(OnInfoButtonPressed);
			MediatedView.OnOutsidePressedSignal.AddListener(ClosePanel);
			MediatedView.PanelVisibilityChanging.AddListener(OnVisibilityChanging);
			ProgressionService.ProgressionChangedSignal.AddListener(OnLevelUpdated);
			MultiplierService.ServiceInitializedSignal.AddListener(OnMultipliersInitialized);
			PreLevelUpSignal.AddListener(OnLevelUp);
			base.OnRegister();
		}

		public override void OnRemove()
		{
			ChangeMultiplierPanelVisibility.RemoveListener(ShowHidePanel);
			MediatedView.OnMultiplierChosenSignal.RemoveListener(OnMultiplierChosen);
			MediatedView.OnInfoButtonPressedSignal.RemoveListener(OnInfoButtonPressed);
			MediatedView.OnOutsidePressedSignal.RemoveListener(ClosePanel);
			MediatedView.PanelVisibilityChanging.RemoveListener(OnVisibilityChanging);
			ProgressionService.ProgressionChangedSignal.RemoveListener(OnLevelUpdated);
			MultiplierService.ServiceInitializedSignal.RemoveListener(OnMultipliersInitialized);
			PreLevelUpSignal.RemoveListener(OnLevelUp);
			base.OnRemove();
		}

		/// <summary>
		/// Also reached on every progression change. With no settings it does nothing. The first
		/// call builds all buttons. Later calls act only when the level moved: with _currentLevel 5
		/// and progression level 6, OnLevelUp adds the level-6 multipliers.
		/// </summary>
		private void OnMultipliersInitialized()
		{
			if (MultiplierService.MultiplierSettings.IsNullOrEmpty())
			{
				return;
			}

			if (!_levelInitialized)
			{
				_levelInitialized = true;
				InitializeMultipiersButtons();
			}
			else if (_currentLevel != ProgressionService.GetProgressionLevel())
			{
				OnLevelUp();
			}
		}

		/// <summary>
		/// The flag is ignored; any progression change reruns the initialization check.
		/// </summary>
		private void OnLevelUpdated(bool unused)
		{
			OnMultipliersInitialized();
		}

		private void OnMultiplierChosen(MultiplierSetting setting)
		{
			MultiplierService.SetCurrentMultiplier(setting.MultiplierId);
			// The view is hidden directly rather than through ShowHidePanel, which would send its
			// own analytic, so the close analytic is sent here.
			MediatedView.ShowHidePanel(false);

			SendPanelAnalytic(false);
		}

		/// <summary>
		/// Only settings whose ShowLevel is at or below the player's level get buttons: at level 3,
		/// settings with ShowLevel 1, 3 and 5 give two buttons. The dispatcher is handed over for
		/// the view's delayed close animation.
		/// </summary>
		private void InitializeMultipiersButtons()
		{
			int playerLevel = ProgressionService.GetProgressionLevel();
			MediatedView.InitializeButtons(
				MultiplierService.MultiplierSettings.Where(setting => setting.ShowLevel <= playerLevel).ToList(),
				playerLevel, DelayedDispatcher);
			_currentLevel = playerLevel;
		}

		/// <summary>
		/// Stores the new level before the empty-settings check, so _currentLevel stays current
		/// even without settings. If the panel has no buttons yet, it does a full rebuild.
		/// Otherwise it adds only settings unlocked exactly at this level, and then refreshes the
		/// lock state of every existing button.
		/// </summary>
		private void OnLevelUp()
		{
			int playerLevel = ProgressionService.GetProgressionLevel();
			_currentLevel = playerLevel;

			if (MultiplierService.MultiplierSettings.IsNullOrEmpty())
			{
				return;
			}

			if (!MediatedView.IsPanelAvailable)
			{
				InitializeMultipiersButtons();
				return;
			}

			var newMultipliers = MultiplierService.MultiplierSettings.Where(setting => setting.ShowLevel == playerLevel);
			foreach (var multiplierSetting in newMultipliers)
			{
				// The view skips ids it already holds, so repeated calls do not duplicate buttons.
				MediatedView.AddNewlyAvailableMultiplier(multiplierSetting, playerLevel);
			}

			MediatedView.UpdateLocksState(playerLevel);
		}

		private void ClosePanel()
		{
			ShowHidePanel(false);
		}

		/// <summary>
		/// Returns when multipliers are unavailable, the panel has no buttons, or the panel is
		/// already in the requested state, so analytics are never sent twice for one transition.
		/// </summary>
		private void ShowHidePanel(bool show)
		{
			if (!MultiplierService.MultipliersAvailable || !MediatedView.IsPanelAvailable ||
				MediatedView.IsPanelVisible == show)
			{
				return;
			}

			MediatedView.ShowHidePanel(show);

			if (show)
			{
				// Registers a back handler on open only, so the back action closes the panel
				// through ClosePanel.
				BackManager.RegisterBack(MediatedView, ClosePanel, true);
			}

			SendPanelAnalytic(show);

			// On the first open the info popup appears once, and the service's intro flag is set
			// so it does not show again.
			if (show && !MultiplierService.DidPassIntro)
			{
				ShowInfoPopup();
				MultiplierService.DidPassIntro = true;
			}
		}

		private void OnInfoButtonPressed()
		{
			ShowInfoPopup();
		}

		private void ShowInfoPopup()
		{
			// Both the info button and the first open show the ChargeHelp popup, with no data and
			// regular priority.
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.ChargeHelp, null, PopupPriorityType.Regular));
		}

		private void OnVisibilityChanging(bool shown)
		{
			// Re-broadcasts the view's animation-start notice as an app-wide signal.
			MultiplierPanelVisibilityChangingSignal.Dispatch(shown);
		}

		/// <summary>
		/// When closing, the current multiplier is compared with the one stored at opening. Opened
		/// at 2 and closed at 5, the close event carries 5 and a changed event with 5 follows. If
		/// unchanged, the close event carries null and no changed event is sent. The close event
		/// also includes the player's board index.
		/// </summary>
		private void SendPanelAnalytic(bool isOpen)
		{
			if (isOpen)
			{
				BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventMultiplierOpen());
				_onOpenMultiplier = MultiplierService.CurrentMultiplier.Multiplier;
			}
			else
			{
				bool wasChanged = _onOpenMultiplier != MultiplierService.CurrentMultiplier.Multiplier;
				int? changedMultiplier = wasChanged ? (int?)MultiplierService.CurrentMultiplier.Multiplier : null;
				BKAnalyticsManager.SendSessionEvent(
					new BKAnalyticsEventMultiplierClose(PlayerModel.CurrentOnBoardIndex, changedMultiplier));
				if (wasChanged)
				{
					BKAnalyticsManager.SendSessionEvent(new BKAnalyticsMultiplierChangedEvent(changedMultiplier, false));
				}
			}
		}
	}
}
