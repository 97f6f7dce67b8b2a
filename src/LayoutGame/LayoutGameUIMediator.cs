/*
 * Connects the layout game view to injected services and signals. OnRegister gives the view its
 * communicator and the main UI canvas, registers itself with the display manager as the layout
 * game displayer, and subscribes to UI visibility, panel and party signals. OnRemove unsubscribes
 * the same handlers. Most other methods forward straight to the view. The countdown is the
 * exception: it is run here through the timer runner, ticking the bubble's label down.
 */
using System;
using System.Collections;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Signals;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using BoardKings.PartyMode.Signals;
using MideRel.Extensions;

using MiniGames;

using UnityEngine;


namespace BoardKings.LayoutGame {
	public class LayoutGameUIMediator : BaseMediator<LayoutGameUIView>, IDisplayer, ILayoutGameUIDispalyer {

		/// <summary>
		/// The running countdown, or null when none is active; SetupTimer uses it to stop an older
		/// countdown before starting a new one.
		/// </summary>
		private Timer _timer;
		
		#region Injections
		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IMainUICanvas MainUICanvas { get; private set; }

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		[Inject]
		public ITimerRunner TimerRunner { get; private set; }

		[Inject]
		public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

		[Inject]
		public ILayoutGameService LayoutGameService { get; private set; }

		[Inject]
		public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

		[Inject]
		public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }

		[Inject]
		public PartyEndedSignal PartyEndedSignal { get; private set; }

		[Inject]
		public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

		[Inject]
		public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

	    /// <summary>
	    /// Passed on in InitProgress to decide whether the bubble opens on the intro slide.
	    /// </summary>
	    public bool FirstTime { get; set; }
    	#endregion

		public override void OnRegister() {
			base.OnRegister();

			// The communicator and canvas are set before any Init or InitProgress call, since
			// those pass them to the indicator, choose-one manager and bubble.
			MediatedView.SetCommunicator(LayoutGameService);
			DisplayManager.RegisterDisplayer<ILayoutGameUIDispalyer>(this);
			MediatedView.SetupCanvas(MainUICanvas.Canvas);
			SetMainUIVisibilitySignal.AddListener(OnUIVisiblity);
			UIPanelClosedSignal.AddListener(OnClosedPanel);
			UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
			PartyAboutToStartSignal.AddListener(OnPartyStarting);
			PartyEndedSignal.AddListener(OnPartyEnded);

		}

		public override void OnRemove() {
			base.OnRemove();
			SetMainUIVisibilitySignal.RemoveListener(OnUIVisiblity);
			UIPanelClosedSignal.RemoveListener(OnClosedPanel);
			UIPanelOpenedSignal.RemoveListener(OnUIPanelOpened);
			PartyAboutToStartSignal.RemoveListener(OnPartyStarting);
			PartyEndedSignal.RemoveListener(OnPartyEnded);
		}

		public void SetUILayer(bool alternative) {
			MediatedView.SetUILayer(alternative);
		}

		public void SetBubbleInteractable(bool alternative) {
			MediatedView.SetBubbleInteractable(alternative);
		}

		public IEnumerator Activate() {
			return MediatedView.Activate();
		}

		public void OnUIVisiblity (SetMainUIVisibilitySignalContext context)
		{
			// A context without a bottom-UI value leaves the current visibility unchanged.
			if (!context.ShowBottomUI.HasValue) {
				return;
			}
			MediatedView.SetVisibility(context.ShowBottomUI.Value);
		}

		public void Hide() {
		    MediatedView.Hide();
		}

		public void SetVisibility(bool visible) {
			MediatedView.SetVisibility(visible);
		}

		public void HideProgress() {
			MediatedView.HideProgress();
		}

		public void Init(MiniGameDataConnections connections, MiniGameDataValues values, MiniGameChooseOneManager chooseManager) {
			MediatedView.Init(connections, values, chooseManager, ResourcesIndicationService, this);
		}

		public void InitProgress(MiniGameEnemyData enemyData) {
			MediatedView.InitProgress(enemyData, FirstTime);
		}

		public void ShowDamage(int damage) {
			MediatedView.ShowDamage(damage);
		}

		public void SetupTimer(int secondsLeft, Action onTimerComplete) {
			// Zero or negative seconds does nothing and leaves any running countdown in place.
			if (secondsLeft <= 0) {
				return;
			}

			// Only one countdown runs at a time; an earlier one is stopped before the new one
			// starts.
			if (_timer != null) {
				_timer.Stop();
			}

			MediatedView.SetupTimer(secondsLeft);
			// Each firing decrements the captured secondsLeft and shows it. Example: starting at
			// 3, the label shows 3, then 2, 1 and 0. At 0 the timer is stopped and cleared, then
			// onTimerComplete runs.
			_timer = TimerRunner.FireTimer(1f, unused => {
				secondsLeft--;
				MediatedView.SetTimerTime(secondsLeft);
				if (secondsLeft == 0) {
					_timer.Stop();
					_timer = null;
					onTimerComplete.SafeInvoke();
				}
			});
		}

		public bool IsResultHigh() {
			return MediatedView.IsResultHigh();
		}

		public void ResetProgress() {
			MediatedView.ResetProgress();
		}

		public void ResetTimer() {
			MediatedView.ResetTimer();
		}

		public void SetProgress(MiniGameReachProgression progression) {
			MediatedView.SetProgress(progression);
		}

		public void Show() {
			MediatedView.Show();
		}

		void OnUIPanelOpened(UIPanelType UIPanelType) {
			// Only these four panel types hide the layout game UI; opening any other panel leaves
			// it as it is.
			switch (UIPanelType) {
				case UIPanelType.LandmarkBar:
				case UIPanelType.Inventory:
               	case UIPanelType.ComingSoonBar:
				case UIPanelType.MissionPanel:
					MediatedView.SetVisibility(false);
					break;
			}
		}

		void OnClosedPanel(UIPanelType panelType) {
			// Closing one of the same four panel types shows the UI again; other panels are
			// ignored.
			switch (panelType) {
				case UIPanelType.LandmarkBar:
				case UIPanelType.Inventory:
				case UIPanelType.ComingSoonBar:
				case UIPanelType.MissionPanel:
					MediatedView.SetVisibility(true);
					break;
			}
		}

	    /// <summary>
	    /// The UI is hidden while a party runs and shown again when the party ends.
	    /// </summary>
	    void OnPartyStarting() {
            MediatedView.SetVisibility(false);
        }

		void OnPartyEnded() {
			MediatedView.SetVisibility(true);
		}
	}
}
