/*
 * Runs the get-out-of-jail panel. It shows the panel when the player is jailed, keeps the fine
 * label and its affordability colour in step with player data, and handles pay-fine and go-home
 * through the jail service. _awaitingRequestLive allows one request at a time. It is set when a
 * request starts and cleared only when the player is still jailed after paying, or when going home
 * fails. A successful release leaves it set until the next jailing clears it. After a paid
 * release, the panel waits briefly, hides, resets the camera and, once that finishes, shows the
 * main UI again. The mediator registers with the display manager so other code can toggle the
 * subtitle and fine button.
 */
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Jail;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;
using BoardKings.Analytics;
using strange.extensions.context.api;
using RSG;
using BoardKings.Logs;
using BoardKings.Game.DisplayManager;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Analytics.Events;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils;
using BoardKings.Board;
using BoardKings.Game.Communication;

namespace BoardKings.GUI.GetOutOfJailPanel
{
	public class GetOutOfJailMediator : BaseMediator<GetOutOfJailView>, IGetOutOfJailDisplayer
	{
		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IJailService JailService { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }
		

		/// <summary>
		/// True while a pay or go-home request is outstanding; both click handlers ignore input
		/// while it is set.
		/// </summary>
		bool _awaitingRequestLive;

		[PostConstruct]
		public void Initialize()
		{
			EnableRequestSending();
			DisplayManager.RegisterDisplayer<IGetOutOfJailDisplayer>(this);
		}

		public override void OnRegister()
		{
			base.OnRegister();

			AddListener<PlayerDataChangedSignal>(SyncFineLabel);
			// Both jail signals show the panel and reopen requests, whichever way the player was
			// jailed.
			AddListener<JailPlayerInstantSignal>(() =>
			{
				MediatedView.ShowGUIPanel();
				EnableRequestSending();
			});
			AddListener<JailPlayerSignal, int>((int pathTileIndex) =>
			{
				MediatedView.ShowGUIPanel();
				EnableRequestSending();
			});

			AddListener(MediatedView.PayFineClickedSignal, OnPayFineClick);
			AddListener(MediatedView.GoHomeClickedSignal, OnGoHomeClick);
		}

		void OnReleasedFromJail()
		{
			MediatedView.HideGUIPanel();
			SFXManager.Play("GotOutOfJail", false);
		}

		void OnPayFineClick()
		{
			if (_awaitingRequestLive) return;

			_awaitingRequestLive = true;

			// Finally runs on success or failure, so the outcome is judged by PlayerModel.IsInJail
			// rather than by the promise result.
			JailService.PayFine().Finally(() =>
			{
				if ( ! PlayerModel.IsInJail)
				{
					DelayedDispatcher.DelayedPromise(0.8F).Then(() =>
					{
						OnReleasedFromJail();
						GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
						// The main UI returns only after the camera reset reports completion,
						// through a one-shot listener.
						GameCameraService.ResetCameraToDefaultFinished.AddOnce(() =>
						{
							SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true));
						});
					});
				}
				else
				{
					EnableRequestSending();
				}
			});
		}

		void OnGoHomeClick()
		{
			if (_awaitingRequestLive)
			{
				return;
			}

			_awaitingRequestLive = true;

			// Unlike paying, only a failed go-home reopens requests; the error is logged at
			// exception level.
			JailService.GoHome().Then(() =>
			{
				OnReleasedFromJail();
			}).Catch((exception) =>
			{
				BKLoggingService.Log("on go home exception " + exception, MideRel.Logs.LogLevelType.Exception);
				EnableRequestSending();
			});
		}

		void SyncFineLabel()
		{
			// The affordability result only decides the label colour in the view.
			bool canAfford = ResourcesModel.CanPlayerAffordResource(PlayerModel.JailFine);
			MediatedView.SyncJailFineAmountLabel(PlayerModel.JailFine, canAfford);
		}

		/// <summary>
		/// Display-manager entry points that pass straight to the view, which loads its proxy first
		/// if needed.
		/// </summary>
		public void ChangeSubtitleVisiblity(bool show)
		{
			MediatedView.ChangeSubtitleVisiblity(show);
		}

		public void ChangeFineVisibility(bool show)
		{
			MediatedView.ChangeFineVisibility(show);
		}

		void EnableRequestSending()
		{
			_awaitingRequestLive = false;
		}
	}
}
