/*
 * Tracks one server-driven challenge on top of the shared trial base class. InitiailizeChallenge
 * picks the campaign's active tournament, or else a completed one, and loads its visual bundle. It
 * then sets the state, score and eligibility from login data, and its promise settles only after
 * the bundle load. While the challenge is Running, SetScore relays server scores through a signal,
 * and a timer counts RemainingTimeInSeconds down. Once no time remains, TryDisplayPrizeCollectView
 * refreshes prize and leaderboard data and raises the collect popup signal, and processing the
 * collect response clears the stored data.
 */
using strange.extensions.injector;
using BoardKings.Challenge.Data;
using BoardKings.LoginSettings;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.PlayerTrial;
using BoardKings.Promotion;
using BoardKings.Tournament.Data;
using BoardKings.Tournament.Loader;
using BoardKings.Timing.Timer;
using UnityEngine;
using BoardKings.Challenge.Signals;
using BoardKings.GUI.Popup;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.Communication.Server;
using BoardKings.Scriptables;
using BoardKings.PlayerTrial.Data;
using BoardKings.Utils.GUI;
using BoardKings.Tournament.Communication;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;

namespace BoardKings.Challenge
{
	public class ChallengeService : PlayerTrialServiceBase, IChallengeService
	{
		private const string EXCEPTION_NO_CHALLENGE_AVAILABLE = "No challenge available";
		private const string ERROR_FETCHING_COMPLETED_CHALLENGE = "Error fetching completed challenge";

		[Inject]
		public IGameServerMediatorService GameServerMediator { get; private set; }

		[Inject]
		public ITournamentBundleProvider TournamentBundleProvider { get; private set; }

		[Inject]
		public IPromotionManager PromotionManager { get; private set; }

		[Inject]
		public ITimerRunner TimerRunner { get; private set; }

		[Inject]
		public ChallengeScoreEarnedSignal ChallengeScoreEarnedSignal { get; private set; }

		[Inject]
		public ChallengeEndedSuccessfullySignal ChallengeEndedSuccessfullySignal { get; private set; }

		[Inject]
		public ShowChallengeBarTimerSignal ShowChallengeBarTimerSignal { get; private set; }

		[Inject]
		public ShowChallengePrizeCollectPopupSignal ShowChallengePrizeCollectPopupSignal { get; private set; }

		[Inject]
		public LoadedGameVisibleSignal LoadedGameVisibleSignal { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

		/// <summary>
		/// NotAvailable until a challenge is set up and again after the prize is collected; Running
		/// for an active tournament, Finished for a completed one.
		/// </summary>
		public TournamentCampaignStateType ChallengeState { get; private set; }

		public long ChallengePlayerScore { get; private set; }

		public ScriptableTournamentBundle TrialVisualConfiguration { get; private set; }

		/// <summary>
		/// Null until InitializeChallengeSettings copies it from login data; the prize popup
		/// command does nothing while it is null.
		/// </summary>
		public TrialTypes? RunningChallengeType { get; private set; }

		public event Action ChallengeTimerTicked;

		public PromotionPopupData StartPopupData { get { return _loginData != null ? _loginData.StartPopup : null; } }
		public PromotionPopupData EndPopupData { get { return _loginData != null ? _loginData.EndPopup : null; } }

		public List<TournamentActionInfo> TrialActionInfo { get { return _campaignData != null ? _campaignData.TournamentActionsInfo : null; } }
		public TournamentDescriptionData TrialDescriptionData { get { return _campaignData != null ? _campaignData.TournamentDescriptionData : null; } }

		public bool IsPlayerEligibleForTrial { get; private set; }

		private ChallengeLoginData _loginData;
		private TournamentCampaign _campaignData;

		private Timer _challengeTimer;

		/// <summary>
		/// Set true only in OnTimerTick and never reset in this class, so the bar timer signal
		/// fires at most once.
		/// </summary>
		public bool IsBarTimerVisible { get; private set; }

		private long _showBarTimeInSeconds;

		/// <summary>
		/// Runs after injection; AddOnce makes the prize check run a single time, when the loaded
		/// game first becomes visible.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			ChallengeState = TournamentCampaignStateType.NotAvailable;
			LoadedGameVisibleSignal.AddOnce(OnLoadedGameVisible);
		}

		public RSG.IPromise InitiailizeChallenge(ChallengeLoginData loginData)
		{
			Promise promise = new Promise();

			if (loginData == null || loginData.Campaign == null)
			{
				promise.RejectWithGenericException(EXCEPTION_NO_CHALLENGE_AVAILABLE);
				return promise;
			}

			// Stored before GetChallengeData, which reads remaining time, minimum score and
			// description from _loginData.
			_loginData = loginData;
			_campaignData = _loginData.Campaign;

			// A Complete tournament is used only when the campaign has no Active one.
			TrialServiceData tournamentServiceData = GetChallengeData(_campaignData, TournamentStateType.Active) ?? GetChallengeData(_campaignData, TournamentStateType.Complete);

			if (tournamentServiceData == null)
			{
				ChallengeState = TournamentCampaignStateType.NotAvailable;
				promise.RejectWithGenericException(EXCEPTION_NO_CHALLENGE_AVAILABLE);

				return promise;
			}

			InitializeInternal(GameServerMediator, tournamentServiceData);
			GetPrizeData();
			SetUpChallenge(promise);

			return promise;
		}

		/// <summary>
		/// Ignored unless Running. The server's running total replaces the local score instead of
		/// being added to it, e.g. an action worth 50 with TournamentScore 1200 dispatches
		/// ScoreDelta 50 and Score 1200.
		/// </summary>
		public void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null)
		{
			if (ChallengeState != TournamentCampaignStateType.Running)
			{
				return;
			}

			int scoreDelta = actionData.TournamentAction.Points;

			ChallengePlayerScore = actionData.TournamentScore;
			IsPlayerEligibleForTrial = actionData.InTournamentLeaderboard;

			ChallengeScoreEarnedSignalContext score = new ChallengeScoreEarnedSignalContext
			{
				ScoreDelta = scoreDelta,
				Score = ChallengePlayerScore
			};

			ChallengeScoreEarnedSignal.Dispatch(score);
		}

		/// <summary>
		/// Resolves false without any request while no challenge is available, no tournament data
		/// exists or time remains. Otherwise GetPrizeData and then RequestLeaderboard(false) run in
		/// sequence and the remaining time is checked again: if positive, the countdown restarts
		/// and false is returned; if not, the collect popup signal fires, the timer stops and true
		/// is returned.
		/// </summary>
		public IPromise<bool> TryDisplayPrizeCollectView()
		{
			Promise<bool> promise = new Promise<bool>();

			if (ChallengeState == TournamentCampaignStateType.NotAvailable || _serviceData == null || RemainingTimeInSeconds > 0)
			{
				promise.Resolve(false);
				return promise;
			}

			Promise.Sequence(GetPrizeData, () =>
			{
				return RequestLeaderboard(false);
			})
				.Then(() =>
				{
					if (RemainingTimeInSeconds > 0)
					{
						SetUpTimer();
						promise.Resolve(false);

						return;
					}

					ShowCollectPrizePopup();
					StopTimer();

					promise.Resolve(true);

				})
				.Catch(ex =>
				{
					// A failure in either request rejects the promise and queues a critical
					// SomethingWrong popup with this case's client error code.
					promise.RejectWithGenericException(ERROR_FETCHING_COMPLETED_CHALLENGE);

					ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong,
					ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.CompletedTournamentForPrizeCollectFetchFailed),
					PopupPriorityType.Critical));
				});

			return promise;
		}

		/// <summary>
		/// The base class handles the response first; replacing the campaign then makes
		/// TrialActionInfo and TrialDescriptionData reflect the new data.
		/// </summary>
		protected override void ProcessLeaderboardResponse(ServerResponseTournamentLeaderboard response)
		{
			base.ProcessLeaderboardResponse(response);

			_campaignData = response.Campaign;
		}

		/// <summary>
		/// Resets the service before the base class builds the prize: with NotAvailable, SetScore
		/// stops and TryDisplayPrizeCollectView resolves false, and the popup and campaign
		/// accessors return null. The ended signal is dispatched before the prize is returned.
		/// </summary>
		protected override TrialPrize ProcessPrizeCollectResponse(ServerResponseCollectTournamentPrize response)
		{
			ChallengeState = TournamentCampaignStateType.NotAvailable;
			_loginData = null;
			_campaignData = null;

			ChallengeEndedSuccessfullySignal.Dispatch();

			return base.ProcessPrizeCollectResponse(response);
		}

		private void OnLoadedGameVisible()
		{
			TryDisplayPrizeCollectView();
		}

		/// <summary>
		/// Returns the first tournament with the requested state, or null if none matches. Only id,
		/// name and state come from the tournament; the rest comes from _loginData.
		/// </summary>
		private TrialServiceData GetChallengeData(TournamentCampaign campaignData, TournamentStateType searchedState)
		{
			TournamentState tournamentState = campaignData.Tournaments.FirstOrDefault(state => state.State == searchedState);

			if (tournamentState == null)
			{
				return null;
			}

			TrialServiceData tournamentServiceData = new TrialServiceData(tournamentState.TournamentId, tournamentState.TournamentName, tournamentState.State)
			{
				TrialRemainingTimeInSeconds = _loginData.TournamentRemainingTimeInSeconds,
				PlayerConditionScore = _loginData.TournamentMinimumScore,
				TrialDescription = _loginData.TournamentDescription
			};

			return tournamentServiceData;
		}

		private void SetUpChallenge(Promise initializePromise)
		{
			TournamentBundleProvider.Initialize(_loginData.TournamentBundleData);

			TournamentBundleProvider.LoadTournamentBundle(_loginData.TournamentBundleData.Id).Then(bundle =>
			{
				TrialVisualConfiguration = bundle;

				InitializeChallengeSettings();

				initializePromise.Resolve();
			})
				.Catch(exception =>
				{
					// A failed bundle load rejects initialization without touching ChallengeState.
					initializePromise.Reject(exception);
				});
		}

		private void InitializeChallengeSettings()
		{
			ChallengeState = _serviceData.State == TournamentStateType.Active ? TournamentCampaignStateType.Running : TournamentCampaignStateType.Finished;

			ChallengePlayerScore = _loginData.TournamentScore;
			IsPlayerEligibleForTrial = _loginData.InTournamentLeaderboard;
			RunningChallengeType = _loginData.ChallengeType;

			_showBarTimeInSeconds = _loginData.ShowTournamentBarTimerInSeconds;

			if (ChallengeState == TournamentCampaignStateType.Running)
			{
				SetUpTimer();
			}

			OpenUIPanelSignal.Dispatch(UIPanelType.ChallengeCounterUI, null);
		}

		private void ShowCollectPrizePopup()
		{
			ShowChallengePrizeCollectPopupSignal.Dispatch();
		}

		private void SetUpTimer()
		{
			// Stopping first keeps at most one timer running, e.g. when a leaderboard check finds
			// time left and sets the timer up again.
			StopTimer();

			_challengeTimer = TimerRunner.FireTimer(1f, timer =>
			{
				OnTimerTick();
			}, true, 0f, true);
		}

		/// <summary>
		/// With a bar threshold of 300, a tick from 301 leaves 300 and shows the bar. A tick from 1
		/// leaves 0 and the timer keeps running; the next gives -1, which is clamped to 0 and stops
		/// it.
		/// </summary>
		private void OnTimerTick()
		{
			RemainingTimeInSeconds--;
			if (RemainingTimeInSeconds < 0)
			{
				RemainingTimeInSeconds = 0;
				StopTimer();
			}

			ChallengeTimerTicked.SafeInvoke();

			if (RemainingTimeInSeconds <= _showBarTimeInSeconds && !IsBarTimerVisible)
			{
				IsBarTimerVisible = true;
				ShowChallengeBarTimerSignal.Dispatch(TimeToEnd);
			}
		}

		private void StopTimer()
		{
			if (_challengeTimer == null)
			{
				return;
			}

			_challengeTimer.Stop();
			_challengeTimer = null;
		}
	}
}
