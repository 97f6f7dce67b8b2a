/*
 * Connects a building quest view to upgrade requests. Once the view has finished setting up, it
 * works out whether the upgrade is affordable, enables the view, and plays a sound when the
 * upgrade first becomes affordable after startup. A buy click sends an upgrade request, or an
 * out-of-coins popup when the upgrade cannot be afforded. During the tutorial it schedules a
 * delayed signal that points the bunnies at the quest; a buy click or removal of the mediator
 * cancels it.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests.Signals;
using MideRel.Extensions;
using BoardKings.LoginSettings;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Quests
{
	/// <summary>
	/// Handling quests setup and request purchase response. 
	/// </summary>
	public abstract class BaseBuildingQuestMediator : BaseQuestViewMediator
	{
		#region Injections
		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

		[Inject]
		public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; private set; }

		[Inject]
		public ShowBunnysPointingToQuestSignal ShowBunnysPointingToQuestSignal { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; set; }
		#endregion

		#region Consts
		/// <summary>
		/// Delay handed to DelayedDispatcher before the bunnies are shown.
		/// </summary>
		private const float DELAY_BEFORE_BUNNYS_SHOWN = 6f;
		#endregion

		#region Privates
		/// <summary>
		/// Result of the previous affordability check, so the sound plays only on a change from
		/// unaffordable to affordable.
		/// </summary>
		private bool _wasAffordable = false;
		private bool _startUpCompleted = false;
		private bool _isBunnysShown = false;
		private bool _cancleBunnysShown = false;
		/// <summary>
		/// Token of the pending delayed dispatch; empty means nothing is scheduled.
		/// </summary>
		private string _bunnysToken = string.Empty;
		#endregion

		#region Abstracts
		protected override BaseQuestView MediatedBaseQuestView
		{
			get { return MediatedBaseBuildingQuestView; }
		}

		protected abstract BaseBuildingQuestView MediatedBaseBuildingQuestView { get; }

		protected abstract void UpdateViewAffordability();
		#endregion

		#region Mediator
		public override void OnRegister()
		{
			base.OnRegister();

			MediatedBaseBuildingQuestView.SetupFinished.AddListener(OnViewSetup);
			StartupSequenceCompleteSignal.AddListener(OnStartUpComplete);

			// Runs on every registration, but schedules only in the tutorial and when the bunnies
			// are not already shown.
			ShowBunnysPointingToQuestOnDelay();
		}

		protected override void InternalInitialize()
		{
			// If the view finished setup before this mediator initialized, SetupFinished has
			// already fired, so affordability is worked out here instead.
			if (MediatedBaseBuildingQuestView.IsSetupFinished)
			{
				SetupViewAffordability();
			}
		}

		private void OnStartUpComplete()
		{
			_startUpCompleted = true;
		}
		#endregion

		#region Events
		protected virtual void OnViewSetup()
		{
			SetupViewAffordability();
		}

		protected void SetupViewAffordability()
		{
			if (MediatedBaseBuildingQuestView.QuestData == null)
			{
				return;
			}

			BuildingUpgradeData upgradeData = MediatedBaseBuildingQuestView.QuestData.UpgradeData;
			if (upgradeData == null)
			{
				return;
			}

			UpdateViewAffordability();
			bool canAfford = CanAffordUpgrade(upgradeData);

			// Check if view became affordable, also takes into account missing progress
			bool playPopSfx = _startUpCompleted && !_wasAffordable && canAfford;
			if (playPopSfx)
			{
				SFXManager.Play("UpgradeSignAppear", false, null);
			}

			// The view is enabled whatever the affordability result; affordability only drives the
			// sound and the subclass display.
			MediatedBaseBuildingQuestView.EnableQuestView();

			_wasAffordable = canAfford;
		}
		#endregion

		#region Methods

		// View affordability also takes missing progress into consideration
		protected virtual bool CanAffordUpgrade(BuildingUpgradeData upgradeData)
		{
			// Example: TargetProgress 10 and CurrentProgress 7 return false without asking
			// QuestModel.
			bool isProgressionMetAsCondition = upgradeData.TargetProgress <= upgradeData.CurrentProgress;
			if (!isProgressionMetAsCondition)
			{
				return false;
			}

			BuildingAffordableType affordableType = QuestModel.GetUpgradeAffordability(upgradeData);

			return affordableType == BuildingAffordableType.Affordable;
		}

		protected override void OnRequestQuestBuyClick()
		{
			// Set before the null checks, so a click cancels a pending bunny display even when
			// there is no quest data.
			_cancleBunnysShown = true;
			if (MediatedBaseBuildingQuestView.QuestData == null || MediatedBaseBuildingQuestView.QuestData.UpgradeData == null)
			{
				return;
			}

			if (CanAffordUpgrade(MediatedBaseBuildingQuestView.QuestData.UpgradeData))
			{
				BuildingUpgradeData upgradeData = MediatedBaseBuildingQuestView.QuestData.UpgradeData;
				RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext() { QuestData = upgradeData, VisualPrice = upgradeData.Price, IsFromQuestMenu = false });
			}
			else
			{
				// Any unaffordable case, including unmet progress, opens the out-of-coins popup at
				// critical priority.
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfCoins, PurchaseTriggerType.Board, PopupPriorityType.Critical));
			}
		}
		#endregion

		#region Lifecycle
		public override void OnRemove()
		{
			MediatedBaseBuildingQuestView.SetupFinished.RemoveListener(OnViewSetup);
			StartupSequenceCompleteSignal.RemoveListener(OnStartUpComplete);

			base.OnRemove();
			// Runs after the base removal and cancels a pending dispatch or hides bunnies already
			// shown.
			HideBunnysPointingToQuest();
		}

		private void ShowBunnysPointingToQuestOnDelay()
		{
			if (_isBunnysShown)
				return;

			if (!PlayerModel.IsOnTutorial)
				return;

			_bunnysToken = DelayedDispatcher.Dispatch(ShowBunnysPointingToQuest, DELAY_BEFORE_BUNNYS_SHOWN);
			// Cleared after scheduling, so a cancel from an earlier click does not block this new
			// dispatch.
			_cancleBunnysShown = false;
		}

		private void ShowBunnysPointingToQuest()
		{
			// Checked when the delay fires, since a buy click may have happened during the wait.
			if (_cancleBunnysShown)
				return;

			// The scheduled dispatch has now fired, so there is nothing left to cancel.
			_bunnysToken = string.Empty;
			if (MediatedBaseBuildingQuestView.QuestData == null || MediatedBaseBuildingQuestView.QuestData.UpgradeData == null)
				return;

			_isBunnysShown = true;

			bool isRepair = MediatedBaseBuildingQuestView.QuestData.UpgradeData.QuestType == QuestType.Repair;
			ShowBunnysPointingToQuestSignalData buildingQuestData = new ShowBunnysPointingToQuestSignalData(MediatedBaseBuildingQuestView.QuestData.BuildingTileData.BuildingIndex, true, isRepair);
			ShowBunnysPointingToQuestSignal.Dispatch(buildingQuestData);
		}

		private void HideBunnysPointingToQuest()
		{
			// Cancels the scheduled dispatch only while a token is held.
			if (_bunnysToken != string.Empty)
			{
				DelayedDispatcher.Cancel(_bunnysToken);
			}

			if (!_isBunnysShown)
				return;

			// Sends the same signal with the show flag false; QuestData must still be set here to
			// read the building index.
			ShowBunnysPointingToQuestSignalData questData = new ShowBunnysPointingToQuestSignalData(MediatedBaseBuildingQuestView.QuestData.BuildingTileData.BuildingIndex, false, false);
			ShowBunnysPointingToQuestSignal.Dispatch(questData);
			_isBunnysShown = false;
		}
		#endregion
	}
}
