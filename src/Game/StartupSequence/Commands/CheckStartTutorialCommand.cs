/*
 * Startup step that decides whether the tutorial runs. When the player is not on the tutorial and
 * configuration does not force it, it marks the tutorial finished and completes at once. Otherwise
 * it loads tutorial state from the login response. With SkipTutorial set, it ensures an avatar,
 * finishes the tutorial and waits for an instant login sent with true. Without it, the command
 * retains, prepares TutorialContext and swaps in TutorialGameServerCommunicator. It clears quests,
 * waits for an instant login sent with false, then dispatches StartTutorialSignal and releases.
 * Progress is reported on every path except a forced failure.
 */
using System;
using System.Linq;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Tutorial;
using BoardKings.Tutorial.Server;
using BoardKings.Tutorial.Signals;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.ServerComms.Interfaces;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class CheckStartTutorialCommand : BaseStartupCommand
    {
        private const string TUTORIAL_MOCK_SERVER_LOG_PREFIX   = "TutorialServer";

        [Inject]
        public IBoardModel  BoardModel       { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel      { get; private set; }
        [Inject]
        public ITutorialModel TutorialModel { get; private set; }
        [Inject]
        public IQuestModel QuestModel        { get; private set; }
        [Inject]
        public IBKLoadingService BkLoadingService            { get; private set; }
        [Inject]
        public IBKLoggingService BkLoggingService            { get; private set; }
        [Inject]
        public TutorialContext TutorialContext               { get; private set; }
        [Inject]
        public StartInstantLoginSignal StartInstantLoginSignal{ get; private set; }
        [Inject]
        public InstantLoginCompletedSignal InstantLoginCompletedSignal{ get; private set; }
        [Inject]
        public StartTutorialSignal StartTutorialSignal       { get; private set; }


        protected override void InternalExecute(bool forceFail)
        {
            // A forced failure retains the command and never releases it, so the startup sequence
            // stops at this step.
            if (forceFail)
            {
                Retain();
                return;
            }
            
            TutorialConfiguration tutorialConfiguration = ConfigurationManager.GetConfiguration<TutorialConfiguration>();
            bool shouldStartTutorial = PlayerModel.IsOnTutorial || tutorialConfiguration.ForceTutorial;
            if (!shouldStartTutorial)
            {
                TutorialModel.ApplyTutorialFinishedState();
                // No Retain on this path, so the command finishes synchronously once progress is
                // reported.
                QuickSkipStep();
                return;
            }
            
            #region Tutorial handling
            // Runs before the skip check, so a skipped tutorial still gets login rewards, tutorial
            // players and avatar ids.
            UpdateTutorialModel();

            if (tutorialConfiguration.SkipTutorial)
            {
                SkipTutorial();
                QuickSkipStep();
                return;
            }
            
            // Retained across the asynchronous instant login; OnReloginFinished releases it
            // through PerformRelease.
            Retain();
            
            ReportToAnalytics(true);

            TutorialContext.CurrentSequenceId = 0;
            TutorialContext.StartSequenceId = GetStartSequenceId(tutorialConfiguration);
            bool isBoardExsists = BoardModel.BoardData != null;
            // Prefers an already loaded board and falls back to the board in the last login
            // response.
            BoardData boardData = isBoardExsists ? BoardModel.BoardData : SessionModel.LastLoginResponse.Board;
            TutorialContext.BoardData = boardData;

            // Rebinding before the instant login starts means anything that resolves
            // IServerCommunicator afterward gets the tutorial communicator.
            ReplaceToTutorialCommunicator();
            
            LoginToTutorial();
            #endregion // Tutorial handling
        }

        private void UpdateTutorialModel()
        {
            TutorialModel.InitializeTutorialState();
            
            // Rewards are stored and the state saved only when the response includes them.
            if (SessionModel.LastLoginResponse.LoginRewards != null)
            {
                TutorialModel.TutorialState.LoginRewards = SessionModel.LastLoginResponse.LoginRewards;
                TutorialModel.SaveTutorialState();
            }

            if (SessionModel.LastLoginResponse.PlayersInTutorial != null)
            {
                TutorialModel.ApplyRandomTutorialPlayers(SessionModel.LastLoginResponse.PlayersInTutorial);
            }

            // These values come from LoginContext.LoginResponse, not
            // SessionModel.LastLoginResponse.
            TutorialModel.TutorialState.ForbiddenWords    = LoginContext.LoginResponse.ForbiddenWords;
            TutorialModel.TutorialState.NameRegex         = LoginContext.LoginResponse.NameRegex;
            TutorialModel.TutorialState.AvailableAvatarIds = LoginContext.LoginResponse.CurrentSettings.TutorialAvailableIdolz.ToList();
        }
        
        private void SkipTutorial()
        {
            Retain();

            // When no avatar was chosen, a random id from the tutorial's available list is
            // assigned with Small size and recorded as selected.
            if (TutorialModel.TutorialState == null || TutorialModel.TutorialState.SelectedAvatar == null)
            {
                PlayerModel.AvatarId   = TutorialModel.TutorialState.AvailableAvatarIds.GetRandom();
                PlayerModel.AvatarSize = AvatarSizeType.Small;
                TutorialModel.TutorialState.SelectedAvatar = PlayerModel.AvatarId;
            }
            
            TutorialModel.ApplyTutorialFinishedState();

            // The caller follows with QuickSkipStep, which reports analytics with false even
            // though the tutorial state was set up.
            StartInstantLoginProcess(true, PerformRelease);
        }

        /// <summary>
        /// Precedence: configured start step if 0 or more, else the saved current step if 0 or
        /// more, else 0. Example: configured −1 and saved 4 gives 4.
        /// </summary>
        private int GetStartSequenceId(TutorialConfiguration configuration)
        {
            if (configuration.StartTutorialStepNumber > -1)
            {
                return configuration.StartTutorialStepNumber;
            }
			
            int tutorialStepNumber = TutorialModel.TutorialState.CurrentStepNumber;
            if (tutorialStepNumber > -1)
            {
                return tutorialStepNumber;
            }

            return 0;
        }

        private void LoginToTutorial()
        {
            // An empty upgrade array is set before the tutorial login, so no quests carry into it.
            QuestModel.SetBuildingUpgradeData(new BuildingUpgradeData[0], true);
            StartInstantLoginProcess(false,OnReloginFinished);
        }

        private void StartInstantLoginProcess(bool didFinishTutorial, Action onLoginFinished)
        {
            // Subscribed before dispatching so the callback is caught even if login completes
            // synchronously; AddOnce drops it after one call.
            InstantLoginCompletedSignal.AddOnce(onLoginFinished);
            StartInstantLoginSignal.Dispatch(didFinishTutorial);
        }

        private void OnReloginFinished()
        {
            StartTutorialSignal.Dispatch();
            PerformRelease();
        }

        private void ReplaceToTutorialCommunicator()
        {
            // The existing binding is removed first so the new instance can be bound as the
            // singleton.
            injectionBinder.Unbind<IServerCommunicator>();
            BKServerConfiguration serverConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            TutorialGameServerCommunicator communicator = new TutorialGameServerCommunicator(serverConfiguration.ServerUrl);
            communicator.InternalLogger = BkLoggingService.GetLogger(TUTORIAL_MOCK_SERVER_LOG_PREFIX);
            injectionBinder.Bind<IServerCommunicator>().To(communicator).ToSingleton();
        }

        private void PerformRelease()
        {
            ReportProgressComplete();
            Release();
        }
        
	    private void QuickSkipStep()
	    {
            ReportToAnalytics(false);
            ReportProgressComplete();
        }

        private void ReportToAnalytics(bool willStart)
        {
            BKAnalyticsEventCheckTutorial checkTutorialAnalyticsEvent = new BKAnalyticsEventCheckTutorial() { TutorialWillStart = willStart };
            ReportPreloadingAnalyticsEvent(checkTutorialAnalyticsEvent);
        }

        private void ReportProgressComplete()
        {
            // This command's whole progress share, reported in one step.
            const float TOTAL_PROGRESS_REWARD_FOR_TOTRIAL = 1f;

            BkLoadingService.ReportProgress<CheckStartTutorialCommand>(TOTAL_PROGRESS_REWARD_FOR_TOTRIAL);
        }
    }
}
