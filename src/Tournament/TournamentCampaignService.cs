/*
 * Tracks the player's tournament campaign from login data. InitializeLoginData must run before
 * InitializeTournament, which picks the active and completed tournaments from the campaign list,
 * loads the visual bundle if needed, starts a repeating timer and opens the counter panel. Each
 * tick counts the active tournament down, shows the bar timer under a threshold and, at zero,
 * moves the active tournament into the completed slot. TryDisplayPrizeCollectView, also run when
 * the loaded game becomes visible, fetches prize and leaderboard data for a completed tournament
 * and may show the prize popup. A prize-collected response either ends the campaign or resets and
 * reinitializes from new login data.
 */
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Inventory;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Tournament.Loader;
using BoardKings.Utils.RSGPromiseExtensions;

using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Logs;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.SaveManger;
using UnityEngine;

namespace BoardKings.Tournament
{
    public class TournamentCampaignService : IPlayerTrialData, IBasicTournamentCampaignService, ITournamentCampaignService, ITournamentScoreSetter
    {
        /// <summary>
        /// Keys for LanviTor storage; the help flag counts only while the stored tournament id
        /// matches the current active tournament id.
        /// </summary>
        private const string PLAYERPREFS_IS_TOURNAMENT_ALREADY_SHOWN = "TournamentHelpAlreadyShown";
        private const string PLAYERPREFS_LAST_TOURNAMENT_ID = "LastTournamentID";
        private const string EXCEPTION_NO_TOURNAMENT_AVAILABLE = "No tournament available";
        private const string ERROR_FETCHING_COMPLETED_TOURNAMENT_AVAILABLE = "Error fetching completed tournament";

        /// <summary>
        /// Remaining-seconds threshold at or below which the bar timer is shown;
        /// InternalInitializeTournament clamps it to zero or more.
        /// </summary>
        private int _showBarTimeInSeconds;
        /// <summary>
        /// When true, the next tick that finds the active tournament at zero moves it into
        /// CompletedTournamentService; it is cleared once that happens and re-armed by
        /// OnLoadedGameVisible, ResetCampaignService and TryDisplayPrizeCollectView.
        /// </summary>
        private bool _registeredToShowPrizeCollectPopup = false;
        /// <summary>
        /// Handle of the running countdown timer; null when none is running.
        /// </summary>
        private Timer _tournamentTimer;
        /// <summary>
        /// Cached help flag; null means it has not been read from storage yet.
        /// </summary>
        private bool? _tournamentHelpAlreadyShown = null;
        
        /// <summary>
        /// Raised on every tick after the active tournament's remaining time is decremented.
        /// </summary>
        public event Action ActiveTournamentTimerUpdated;

        #region IoC
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject]
        public TournamentScoreEarnedSignal TournamentScoreEarnedSignal { get; private set; }
        [Inject]
        public ShowTournamentBarTimerSignal ShowTournamentBarTimerSignal { get; private set; }
        [Inject]
        public TournamentEndedSuccessfullySignal TournamentEndedSuccessfullySignal { get; private set; }
        [Inject]
        public ITimerRunner TimerRunner { get; private set; }
        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public LoadedGameVisibleSignal LoadedGameVisibleSignal { get; private set; }
        [Inject]
        public ShowTournamentPrizeCollectPopupSignal ShowTournamentPrizeCollectPopupSignal { get; private set; }
        [Inject]
        public IInventoryModel InventoryModel { get; private set; }
        [Inject]
        public TournamentPrizeCollectClosedSignal TournamentPrizeCollectClosedSignal { get; private set; }
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject]
        public ITournamentBundleProvider TournamentBundleProvider { get; private set; }
        #endregion IoC

        public bool IsPlayerEligibleForTrial { get; private set; }

        private TournamentLoginData _loginData;
        private TournamentCampaign _tournamentCampaignData;

        /// <summary>
        /// Converts the campaign's EndEventTime, in Unix seconds, to a UTC date and then to server
        /// time; campaign data must already be set by InitializeTournament or UpdateCampaignData.
        /// </summary>
        public DateTime CampaignEndDate
        {
            get
            {
                DateTime endTimeUtc = TimestampUtil.GetUtcDateTimeFromUnixTimestampInSeconds(_tournamentCampaignData.EndEventTime);
                return ServerTimeTranslator.UtcClientToServerTime(endTimeUtc);
            }
        }

        public List<TournamentActionInfo> TrialActionInfo => _tournamentCampaignData.TournamentActionsInfo;
        /// <summary>
        /// Both types fall back to 0 when there is no login data, as after the campaign ends in
        /// HandleCollectPrizeResponse.
        /// </summary>
        public int TournamentCampaignDamageType => _loginData == null ? 0 : _loginData.DamageType;
        public int TournamentCampaignOccupyType => _loginData == null ? 0 : _loginData.OccupyType;

        public TournamentDescriptionData TrialDescriptionData => _tournamentCampaignData.TournamentDescriptionData;

        public long ActiveTournamentPlayerScore { get; private set; }

        public TournamentService ActiveTournamentService { get; private set; }

        public ScriptableTournamentBundle TrialVisualConfiguration { get; private set; }
        public TournamentService CompletedTournamentService { get; private set; }

        /// <summary>
        /// Null when the campaign lists no tournament in the Coming state.
        /// </summary>
        public TournamentState FutureTournamentState => GetFirstStateByType(TournamentStateType.Coming);

        /// <summary>
        /// The state starts as NotAvailable, so SetScore ignores scores until a tournament has
        /// initialized.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            TournamentCampaignState = TournamentCampaignStateType.NotAvailable;
            TournamentPrizeCollectClosedSignal.AddListener(OnTournamentPrizeCollectClosed);
            LoadedGameVisibleSignal.AddListener(OnLoadedGameVisible);
        }


        //Login and initialize 

        public void InitializeLoginData(TournamentLoginData loginData)
        {
            // Only stores the data; nothing is applied until InitializeTournament runs.
            _loginData = loginData;
        }

        /// <summary>
        /// Rejects when there is no login data or bundle data, or when the campaign has neither an
        /// active nor a completed tournament. If a visual bundle is already held, it resolves at
        /// once; otherwise it loads the bundle by id and resolves after the load.
        /// </summary>
        public IPromise InitializeTournament()
        {
            var promise = new Promise();
            if (_loginData == null || _loginData.TournamentBundleData == null)
            {
                promise.RejectWithGenericException(EXCEPTION_NO_TOURNAMENT_AVAILABLE);
                return promise;
            }

            // The campaign must be set first, because TryInitTournamentLeaderboardData looks up
            // tournament states in it.
            _tournamentCampaignData = _loginData.Campaign;
            if (!TryInitTournamentLeaderboardData())
            {
                promise.RejectWithGenericException(EXCEPTION_NO_TOURNAMENT_AVAILABLE);
                return promise;
            }

            // The bundle is not cleared by ResetCampaignService, so a tournament that replaces the
            // previous one reuses the bundle already loaded.
            if (TrialVisualConfiguration != null)
            {
                InternalInitializeTournament();
                promise.Resolve();
                return promise;
            }

            TournamentBundleProvider.Initialize(_loginData.TournamentBundleData);
            TournamentBundleProvider.LoadTournamentBundle(_loginData.TournamentBundleData.Id)
                .Then((ScriptableTournamentBundle bundle) =>
                {
                    TrialVisualConfiguration = bundle;
                    InternalInitializeTournament();
                    promise.Resolve();
                }).Catch((exception) =>
                {
                    // A failed load leaves TournamentCampaignState as it was, which on the first
                    // initialization is NotAvailable.
                    promise.Reject(exception);
                });
            return promise;
        }

        #region TournamentState

        public TournamentCampaignStateType TournamentCampaignState { get; private set; }

        #endregion

        public int TournamentCount => _tournamentCampaignData.Tournaments.Count;

        /// <summary>
        /// Resolves true only when the prize popup is shown; false when there is nothing to show or
        /// the tournament still has time left.
        /// </summary>
        public IPromise<bool> TryDisplayPrizeCollectView()
        {
            var promise = new Promise<bool>();
            //in case if SetScore() is not getting called
            if (ActiveTournamentService != null && ActiveTournamentService.RemainingTimeInSeconds <= 0)
            {
                // An expired active tournament is taken as the completed one even if the tick has
                // not moved it there.
                CompletedTournamentService = ActiveTournamentService;
            }

            // Nothing to collect: either no completed tournament exists or its prize was already
            // claimed.
            if (CompletedTournamentService == null || CompletedTournamentService.PrizeClaimed)
            {
                promise.Resolve(false);
                return promise;
            }

            // Prize data is fetched before the leaderboard; a failure in either goes to the Catch
            // below.
            Promise.Sequence(new Func<IPromise>[]
            {
                CompletedTournamentService.GetPrizeData,
                () => CompletedTournamentService.RequestLeaderboard(false),
            }).Then(() =>
            {
                // With time still left, the tournament becomes the active one again, and the
                // re-armed flag lets UpdateTimer move it back into the completed slot when it
                // reaches zero.
                if (CompletedTournamentService.RemainingTimeInSeconds <= 0)
                {
                    ShowCollectPrizePopup();
                    promise.Resolve(true);
                }
                else
                {
                    ActiveTournamentService = CompletedTournamentService;
                    _registeredToShowPrizeCollectPopup = true;
                    promise.Resolve(false);
                }
            }).Catch((ex) =>
            {
                // The caller gets a rejection and the player also sees a critical error popup.
                promise.RejectWithGenericException<bool>(ERROR_FETCHING_COMPLETED_TOURNAMENT_AVAILABLE);
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.CompletedTournamentForPrizeCollectFetchFailed, 0), PopupPriorityType.Critical));
            });

            return promise;
        }

        /// <summary>
        /// Copies score and eligibility from login data and restarts the timer. A negative bar
        /// threshold, such as -5, becomes 0, so the bar then shows only when the countdown reaches
        /// zero.
        /// </summary>
        private void InternalInitializeTournament()
        {
            TournamentCampaignState = TournamentCampaignStateType.Running;
            IsBarTimerVisible = false;
            ActiveTournamentPlayerScore = _loginData.TournamentScore;
            IsPlayerEligibleForTrial = _loginData.InTournamentLeaderboard;
            _showBarTimeInSeconds = _loginData.ShowTournamentBarTimerInSeconds < 0 ? 0 : _loginData.ShowTournamentBarTimerInSeconds;

            SetUpTimer();
            OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCounterUI, null);
        }

        /// <summary>
        /// Builds the active service from the first Active state, with remaining time, minimum
        /// score, theme and description taken from login data. It builds the completed service from
        /// the first Complete state, with only its claimed flag. When no active tournament exists,
        /// the completed one is used as active, so the timer and SetScore still have a target.
        /// </summary>
        private bool TryInitTournamentLeaderboardData()
        {
            TournamentState activeState = GetFirstStateByType(TournamentStateType.Active);
            ActiveTournamentService = activeState == null ? null : new TournamentService(GameServerMediatorService, new TrialServiceData(activeState.TournamentId, activeState.TournamentName, activeState.State)
            {
                TrialRemainingTimeInSeconds = _loginData.TournamentRemainingTimeInSeconds,
                PlayerConditionScore = _loginData.TournamentMinimumScore,
                PrizeThemeId = _loginData.ThemeId,
                TrialDescription = _loginData.TournamentDescription
            });

            TournamentState completedState = GetFirstStateByType(TournamentStateType.Complete);
            CompletedTournamentService = completedState == null ? null : new TournamentService(GameServerMediatorService, new TrialServiceData(completedState.TournamentId, completedState.TournamentName, completedState.State)
            {
                PrizeClaimed = completedState.PrizeClaimed,
            });
            // Neither tournament exists, so InitializeTournament rejects.
            if (ActiveTournamentService == null && CompletedTournamentService == null)
            {
                return false;
            }
            if (ActiveTournamentService == null)
            {
                ActiveTournamentService = CompletedTournamentService;
            }
            // A negative remaining time from login is clamped so the countdown starts at zero.
            if (ActiveTournamentService.RemainingTimeInSeconds <= 0)
            {
                ActiveTournamentService.RemainingTimeInSeconds = 0;
            }
            AddTournamentServiceListeners(ActiveTournamentService);
            AddTournamentServiceListeners(CompletedTournamentService);
            // Prize data requests are fired without waiting for their results.
            InitSeviceConstatData();
            return true;
        }

        /// <summary>
        /// Campaign updates from a service replace the campaign data here, and a collected prize
        /// runs HandleCollectPrizeResponse.
        /// </summary>
        private void AddTournamentServiceListeners(TournamentService tournamentService)
        {
            if (tournamentService == null)
            {
                return;
            }
            tournamentService.TournamentCampaignDataUpdatedSignal.AddListener(UpdateCampaignData);
            tournamentService.TournamentPrizeCollectedSignal.AddListener(HandleCollectPrizeResponse);
        }

        /// <summary>
        /// Mirrors AddTournamentServiceListeners, so services dropped by a reset stop calling back
        /// into this object.
        /// </summary>
        private void RemoveTournamentServiceListeners(TournamentService tournamentService)
        {
            if (tournamentService == null)
            {
                return;
            }
            tournamentService.TournamentCampaignDataUpdatedSignal.RemoveListener(UpdateCampaignData);
            tournamentService.TournamentPrizeCollectedSignal.RemoveListener(HandleCollectPrizeResponse);
        }

        private void InitSeviceConstatData()
        {
            if (ActiveTournamentService != null)
            {
                ActiveTournamentService.GetPrizeData();
            }

            if (CompletedTournamentService != null)
            {
                CompletedTournamentService.GetPrizeData();
            }
        }

        public bool IsBarTimerVisible { get; private set; }
        /// <summary>
        /// True only when the stored tournament id equals the active one and the stored flag is 1.
        /// For example, a stored id "A" with flag 1 while "B" is active gives false. The value is
        /// cached after the first read. The setter records the current active id with the flag, so
        /// ActiveTournamentService must be set.
        /// </summary>
        public bool TournamentCampaignHelpAlreadyShown
        {
            get
            {
                if (!_tournamentHelpAlreadyShown.HasValue)
                {
                    bool ownsTrial = ActiveTournamentService.TrialId.Equals(LanviTor.Load(PLAYERPREFS_LAST_TOURNAMENT_ID, string.Empty));
                    bool isHelpShown = LanviTor.Load(PLAYERPREFS_IS_TOURNAMENT_ALREADY_SHOWN, 0) == 1;
                    _tournamentHelpAlreadyShown = ownsTrial && isHelpShown;
                }

                return _tournamentHelpAlreadyShown.Value;
            }
            set
            {
                LanviTor.SaveString(PLAYERPREFS_LAST_TOURNAMENT_ID, ActiveTournamentService.TrialId);
                LanviTor.SaveInt(PLAYERPREFS_IS_TOURNAMENT_ALREADY_SHOWN, value ? 1 : 0);
                _tournamentHelpAlreadyShown = value;
            }
        }

        /// <summary>
        /// Keeps the latest campaign pushed by a tournament service.
        /// </summary>
        private void UpdateCampaignData(TournamentCampaign campaign)
        {
            _tournamentCampaignData = campaign;
        }

        /// <summary>
        /// Does nothing unless the campaign is Running. Score and eligibility are replaced by the
        /// server's values, not added to; only the points of the action are sent as the delta.
        /// Prize data is fetched when there are none yet, the player is in the leaderboard and time
        /// remains. A missing origin becomes Vector3.zero.
        /// </summary>
        public void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null)
        {
            if (TournamentCampaignState != TournamentCampaignStateType.Running)
            {
                return;
            }
            var scoreDelta = actionData.TournamentAction.Points;
            ActiveTournamentPlayerScore = actionData.TournamentScore;
            IsPlayerEligibleForTrial = actionData.InTournamentLeaderboard;
            if (ActiveTournamentService.Prizes.IsNullOrEmpty() && actionData.InTournamentLeaderboard && ActiveTournamentService.RemainingTimeInSeconds > 0)
            {
                ActiveTournamentService.GetPrizeData();
            }

            var tournamentScoreData = new TournamentScoreEarnedSignalContext
            {
                ScoreDelta = scoreDelta,
                Score = ActiveTournamentPlayerScore,
                EventLocation = scoreOrigin == null ? Vector3.zero : (Vector3)scoreOrigin
            };
            TournamentScoreEarnedSignal.Dispatch(tournamentScoreData);
        }

        /// <summary>
        /// Handles a prize-collected response in three steps: it ends the campaign when no new
        /// tournament follows an expired one, it applies a theme revert, and it switches to a new
        /// tournament if the response carries login data.
        /// </summary>
        void HandleCollectPrizeResponse(ServerResponseCollectTournamentPrize response, byte? prizeThemeId)
        {
            //if not tournament to replace with, then tournament has ended
            if (response.TournamentLoginData == null && ActiveTournamentService.RemainingTimeInSeconds <= 0)
            {
                // Marks the campaign as ended, drops the login data, tells listeners and stops the
                // countdown.
                TournamentCampaignState = TournamentCampaignStateType.NotAvailable;
                _loginData = null;
                TournamentEndedSuccessfullySignal.Dispatch();
                StopTimer();
            }

            // Runs only when a prize theme was given, the response has no ThemeId but has a
            // CurrentThemeId, and the action is not Replace; of the remaining actions only Revert
            // does anything.
            if (prizeThemeId != null && response.ThemeId == null && response.CurrentThemeId != null && response.TournamentThemeActionType != (int) TournamentThemeActionType.Replace)
            {
                switch (response.TournamentThemeActionType)
                {
                    case (int)TournamentThemeActionType.Revert:
                        var changeAppearanceData = new ChangeAppearanceData()
                        {
                            AvatarId = null,
                            BoardThemeId = response.CurrentThemeId != null ? (int?)response.CurrentThemeId.Value : null,
                            DiceId = null,
                        };
                        InventoryModel.ChangeAppearenceNoServer(changeAppearanceData, ChangeAppearanceSourceType.Tournament); //Need to notify no server manually, as board model doesn't update on login
                        InventoryModel.InventoryData.LockTheme(prizeThemeId.Value); //No need to notify, since this action doesn't displays changes in UI, only notifies the prize service to display a popup.
                        break;
                }
            }

            if (response.TournamentLoginData != null)
            {
                // The old services are detached and cleared before the new login data is applied.
                ResetCampaignService();
                InitializeLoginData(response.TournamentLoginData);
                // A failure marks the campaign as not available, so score updates are ignored.
                InitializeTournament().Catch((exception) =>
                {
                    TournamentCampaignState = TournamentCampaignStateType.NotAvailable;
                    StopTimer();
                });
            }
        }

        /// <summary>
        /// Leaves the visual bundle and campaign data in place; the flag is armed so that the next
        /// tournament is moved into the completed slot when it expires.
        /// </summary>
        void ResetCampaignService()
        {
            RemoveTournamentServiceListeners(ActiveTournamentService);
            RemoveTournamentServiceListeners(CompletedTournamentService);

            ActiveTournamentService = null;
            CompletedTournamentService = null;
            _loginData = null;
            _registeredToShowPrizeCollectPopup = true;
        }

        /// <summary>
        /// Any previous timer is stopped first, so a reinitialization never runs two countdowns.
        /// UpdateTimer subtracts one per call, so the countdown relies on this timer firing once
        /// per second.
        /// </summary>
        private void SetUpTimer()
        {
            StopTimer();
            _tournamentTimer = TimerRunner.FireTimer(1, (timer) =>
            {
                UpdateTimer();
            }, true);
        }

        /// <summary>
        /// Decrements and clamps at zero, then shows the bar once when the remaining time is at or
        /// below the threshold. For example, with a threshold of 60, a tick from 61 to 60
        /// dispatches TimeToEnd, and later ticks do not dispatch it again.
        /// </summary>
        private void UpdateTimer()
        {
            if (ActiveTournamentService == null)
            {
                return;
            }

            ActiveTournamentService.RemainingTimeInSeconds--;
            if (ActiveTournamentService.RemainingTimeInSeconds < 0)
            {
                ActiveTournamentService.RemainingTimeInSeconds = 0;
            }
            ActiveTournamentTimerUpdated.SafeInvoke();

            if (ActiveTournamentService.RemainingTimeInSeconds <= _showBarTimeInSeconds && !IsBarTimerVisible)
            {
                IsBarTimerVisible = true;
                ShowTournamentBarTimerSignal.Dispatch(ActiveTournamentService.TimeToEnd);
            }

            // At zero with the flag armed, the active service becomes the completed one; listeners
            // are added only when the completed slot was empty before, and the flag is cleared so
            // this happens once.
            if (ActiveTournamentService.RemainingTimeInSeconds <= 0 && _registeredToShowPrizeCollectPopup)
            {
                bool shouldRegisterActiveTournament = CompletedTournamentService == null;
                CompletedTournamentService = ActiveTournamentService;
                if (shouldRegisterActiveTournament)
                {
                    AddTournamentServiceListeners(CompletedTournamentService);
                }
                _registeredToShowPrizeCollectPopup = false;
            }
        }

        /// <summary>
        /// Does nothing when no timer is running.
        /// </summary>
        private void StopTimer()
        {
            if(_tournamentTimer == null)
            {
                return;
            }
            _tournamentTimer.Stop();
            _tournamentTimer = null;
        }

        private void ShowCollectPrizePopup()
        {
            ShowTournamentPrizeCollectPopupSignal.Dispatch();
        }

        /// <summary>
        /// The flag is armed only while a campaign exists; the prize check then runs and its result
        /// is ignored.
        /// </summary>
        void OnLoadedGameVisible()
        {
            if (TournamentCampaignState != TournamentCampaignStateType.NotAvailable)
            {
                _registeredToShowPrizeCollectPopup = true;
            }
            TryDisplayPrizeCollectView();
        }

        /// <summary>
        /// After the prize popup closes, the current campaign view reopens if a tournament is still
        /// running; otherwise the completed view is closed.
        /// </summary>
        void OnTournamentPrizeCollectClosed()
        {
            if (ActiveTournamentService != null && TournamentCampaignState != TournamentCampaignStateType.NotAvailable)
            {
                OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
            }
            else
            {
                CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Completed);
            }
        }

        /// <summary>
        /// Returns null when no tournament has the given state.
        /// </summary>
        private TournamentState GetFirstStateByType(TournamentStateType stateType)
            => _tournamentCampaignData.Tournaments.FirstOrDefault(state => state.State == stateType);
    }
}
