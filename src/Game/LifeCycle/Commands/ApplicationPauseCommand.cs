/*
 * Runs on application pause and resume, with the state injected as ParamIsPause. Pausing
 * disconnects the remote event service, sends an application-end preloading event and ends any
 * analytics session. It then dispatches local notification setup, tells the game server the player
 * is offline and commits saves. Resuming reconnects the remote event service and begins an
 * analytics session when the player is initialized. For an initialized player it also re-registers
 * for board events after a two-second delay.
 */
using System.Collections;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using MideRel.SaveManger;
using MideRel.Utils;
using strange.extensions.command.impl;
using BoardKings.RemoteEventService;
using BoardKings.Board;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.Player;
using BoardKings.Game.Session;
using UnityEngine;

namespace BoardKings.Game.LifeCycle.Commands
{
    public class ApplicationPauseCommand : Command
    {
        private const float PAUSE_BEFORE_RE_REGISTER_TO_REALTIME = 2.0f;

        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IBKLoadingService BKLoadingService { get; private set; }
        [Inject] public IBKRemoteEventService BKRemoteEventService { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediator { get; private set; }
        [Inject] public SetupLocalNotificationsSignal SetupLocalNotificationsSignal { get; private set; }

        [Inject] public bool ParamIsPause { get; private set; }

        public override void Execute()
        {
            // Remote events are handled before analytics, and the pause-only steps run last, after
            // any analytics session has ended.
            HandleRemoteEventService();
            ReportToPreloadingAnalytics();
            ReportToAnalytics();

            if (ParamIsPause)
            {
                SetupLocalNotificationsSignal.Dispatch();
                GameServerMediator.NotifyPlayerAsOffline();
                LanviTor.CommitSaves();
            }
        }

        private void ReportToPreloadingAnalytics()
        {
            if (!ParamIsPause)
            {
                return;
            }
            
            BKAnalyticsEventApplicationEnd eventInfo = new BKAnalyticsEventApplicationEnd();
            
            BKAnalyticsManager.SendPreloadingEvent(eventInfo);
        }
        
        private void HandleRemoteEventService()
        {
            if (ParamIsPause)
            {
                BKRemoteEventService.Disconnect();
            }
            else
            {
                BKRemoteEventService.Connect();
                
                if (PlayerModel.IsInitialized)
                {
                    // The coroutine runs on JellyMonoHelper's helper object because a strange
                    // Command is not a MonoBehaviour and cannot start coroutines itself.
                    JellyMonoHelper.HelperGameObject.StartCoroutine(PostRemoteEventServiceReconnectCoroutine());
                }
            }
        }

        private IEnumerator PostRemoteEventServiceReconnectCoroutine()
        {
            // Unity issue workaround - the callbacks may arrive pre-focus
            yield return new WaitForSeconds(PAUSE_BEFORE_RE_REGISTER_TO_REALTIME);
            
            // Readiness is checked again after the wait, since the check before starting the
            // coroutine covers only the player model.
            bool boardEventsDataInitialized = PlayerModel.IsInitialized && SessionModel.IsInitialized && BoardModel.IsInitialized;
            
            if (!boardEventsDataInitialized)
            {
                yield break;
            }
			
            // Registration needs ids from all three models, which is why all three must be
            // initialized.
            BKRemoteEventService.RegisterToBoardEvents(PlayerModel.PublicPlayerId, SessionModel.PlayerKey, BoardModel.PublicBoardId);
        }

        private void ReportToAnalytics()
        {
            bool isPlayerInitialized = PlayerModel.IsInitialized;
            
            // Mirrors the focus command: resuming begins a session only for an initialized player
            // with none running, and pausing ends a running session with false.
            if (!BKAnalyticsManager.IsInSession && !ParamIsPause && isPlayerInitialized)
            {
                BKAnalyticsManager.BeginSession();
            }
            else if (ParamIsPause && BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.EndSession(false);
            }
        }
    }
}
