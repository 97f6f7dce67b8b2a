/*
 * Finishes the tutorial and hands the game back to the real server. It shows an invisible overlay
 * and keeps it up until the relogin ends. It turns popups, the shop and the quest panel back on,
 * reports the tutorial end to analytics, and rebinds IServerCommunicator to a communicator built
 * from BKServerConfiguration. It then resets the remote event service and starts an instant login.
 * When InstantLoginCompletedSignal fires, OnReloginFinished applies the finished tutorial state,
 * shows the main and quest panels, hides the overlay and releases the command.
 */
using MideRel.ServerComms.Interfaces;
using MideRel.Configuration.Interfaces;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Quests;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Shop;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.Communication.Server;
using BoardKings.RemoteEventService;
using BoardKings.Building;
using BoardKings.Logs;
using BoardKings.Game.Signals;


namespace BoardKings.Tutorial.Commands
{
	public class TutorialCompletedCommand : BaseTutorialCommand, IDisplayBorrower
	{
		[Inject]
		public IQuestModel QuestModel {get; private set;}

		[Inject]
		public IOverlayManager OverlayManager { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager {get; private set;}

		[Inject]
		public IBKRemoteEventService BkRemoteEventService { get; private set; }

		[Inject]
		public IBKLoggingService BkLoggingService { get; private set; }

		[Inject]
		public StartInstantLoginSignal StartInstantLoginSignal {get; private set;}

		[Inject]
		public InstantLoginCompletedSignal InstantLoginCompletedSignal {get; private set;}


		/// <summary>
		/// Token returned by OverlayManager.Show. OnReloginFinished passes it to Hide and then
		/// clears it.
		/// </summary>
		private string _overlayToken;

		public TutorialCompletedCommand ()
		{
		}

		protected override void InternalExecute ()
		{
			// Keeps the command alive while the relogin runs. The matching Release is at the end
			// of OnReloginFinished.
			Retain ();
			OverlayManager.Show(OverlayType.Invisible, out _overlayToken, null, true);
			
			EnableAllPopups();
			EnableShopPanel();


			ReportToAnalytics(new BKAnalyticsEventTutorial(TutorialEventType.TutorialEnd));
			// The rebinding happens before Relogin dispatches the login signal, so anything
			// resolved through the binder after this point gets the new communicator.
			WireRealCommunicator();
			
			BkRemoteEventService.Reset();
			Relogin();
		}

		private void EnableShopPanel ()
		{
			var shopDisplayer = DisplayManager.BorrowDisplayer<IShopPanelDisplayer>(this);
			shopDisplayer.IsActive = true;
			DisplayManager.ReturnDisplayer<IShopPanelDisplayer>(shopDisplayer, this);

			var mainPanelDisplayer = DisplayManager.BorrowDisplayer<IMainPanelDisplayer>(this);
			mainPanelDisplayer.ShowHideStoreButton(true);
			DisplayManager.ReturnDisplayer<IMainPanelDisplayer>(mainPanelDisplayer, this);
		}

		private void Relogin ()
		{
			// Clears the quest model's upgrade data with an empty array before logging in again.
			QuestModel.SetBuildingUpgradeData (new BuildingUpgradeData[0], false);
			// The listener is added before the dispatch, so a completion raised during Dispatch is
			// still handled.
			InstantLoginCompletedSignal.AddListener(OnReloginFinished);
			StartInstantLoginSignal.Dispatch(true);

			ChangeMainButtonVisibility (true);
		}

		private void OnReloginFinished ()
		{
			TutorialModel.ApplyTutorialFinishedState();

			EnableAllInteractableUI ();
			// AddListener stays attached until removed, so it is removed here to keep a later
			// login from running this handler again.
			InstantLoginCompletedSignal.RemoveListener(OnReloginFinished);
			OverlayManager.Hide(_overlayToken);
			_overlayToken = null;

			Release ();
		}

		private void WireRealCommunicator ()
		{
			// The existing IServerCommunicator binding is removed first so the new singleton can
			// be bound in its place.
			this.injectionBinder.Unbind<IServerCommunicator>();

			var config		= ConfigurationManager.GetConfiguration<BKServerConfiguration>();
			// The configuration builds the communicator, using the logging service and this
			// command's injection binder.
			var normalComm	= config.Instatiate(BkLoggingService, this.injectionBinder);
			this.injectionBinder.Bind<IServerCommunicator>().To(normalComm).ToSingleton();
		}

		private void EnableAllInteractableUI ()
		{
			ShowMainPanel ();
			EnableQuestsPanel ();
		}

		private void EnableQuestsPanel ()
		{
			// Shows the quest panel again after the relogin. EnableAllPopups showed it once
			// already, before the login.
			DisplayManager.UseDisplayer<IQuestPanelDisplayer> (this, displayer => displayer.Show ());
		}

		private void EnableAllPopups ()
		{
			IPopupManagerDisplayer popupManager = DisplayManager.BorrowDisplayer<IPopupManagerDisplayer>(this);
			popupManager.EnableAll();
			DisplayManager.ReturnDisplayer<IPopupManagerDisplayer>(popupManager, this);
			
			var questDisplayer = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
			// Turns off automatic quest hovering before the panel is shown.
			questDisplayer.AutoHoverQuests = false;
			questDisplayer.Show();
			DisplayManager.ReturnDisplayer<IQuestPanelDisplayer>(questDisplayer, this);
		}

		private void ShowMainPanel ()
		{
			var mainPanelDisplayer = DisplayManager.BorrowDisplayer<IMainPanelDisplayer> (this);
			mainPanelDisplayer.ShowAll ();
			mainPanelDisplayer.SetTimerActive (true);
			mainPanelDisplayer.ShowHideMenuButton (true);
			DisplayManager.ReturnDisplayer<IMainPanelDisplayer>(mainPanelDisplayer, this);
		}

		protected override void SkipStep ()
		{
			// Skipping runs the full completion path, including Retain and the wait for the
			// relogin.
			InternalExecute ();
		}
	}
}
