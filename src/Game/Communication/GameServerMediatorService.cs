/*
 * Builds typed requests for the game server, sends them through an injected communicator, and
 * turns each reply into a signal, a settled promise or both. Requests are built by
 * GenerateServerRequest, which stamps the user id and session token stored by the last successful
 * login. Session requests also carry the oplog metadata last given to SetNextRequestOpLogMetadata.
 * Traffic goes through SendRequest, which skips sending when the internet is unreachable, counts
 * requests in flight, attaches pending population resource claims to resource requests and feeds
 * the returned collectible pool back to the population service. Many handlers forward full-state
 * updates before validating the reply, and a coroutine sends claims once the player stops claiming
 * for a while.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Admin;
using BoardKings.Appsflyer.Communication;
using BoardKings.Billing.Communication;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.FriendConnector.Communication.Requests;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Game.Communication.Fake;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Signals;
using BoardKings.GameSettings.Communications;
using BoardKings.Gatcha.Communication;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LevelUp.Communication;
using BoardKings.Landmarks;
using BoardKings.Layouts;
using BoardKings.LayoutGame;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.PartyMode.Communication;
using BoardKings.Player;
using BoardKings.Police.Communication;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Steal.Communication;
using BoardKings.Themes.Communication;
using BoardKings.Tournament.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.Utils;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Communication;
using BK.FriendConnector;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using MideRel.Utils;
using Police.Communication;
using RSG;
using strange.extensions.injector.api;
using UnityEngine;
using StrangePromiseApi = strange.extensions.promise.api;
using StrangePromiseImpl = strange.extensions.promise.impl;

namespace BoardKings.Game.Communication {
	/// <summary>
	/// Holds per-session state (user id, session token, oplog metadata, in-flight count and the
	/// claim sync coroutine), so callers share one instance for a consistent session. Public
	/// methods come in two styles: fire-and-forget ones whose results arrive through injected
	/// signals, and ones that return a promise settled by a private Internal* processor or by
	/// PromiseSessionRequest.
	/// </summary>
	public class GameServerMediatorService : IGameServerMediatorService {
		
		/// <summary>
		/// Seconds the claim sync coroutine waits once before it first checks for a pause in
		/// claiming, since WaitForSeconds takes seconds.
		/// </summary>
		private const int DELAY_BEFORE_POPULATION_RESOURCE_CLAIMED_SYNC = 5;
		/// <summary>
		/// Used twice by the sync coroutine: as the threshold compared with
		/// PopulationService.TimeSinceLastClaim() and as the seconds between checks, so claims keep
		/// being pushed back while the player keeps claiming.
		/// </summary>
		private const int DELAY_RESOURCE_CLAIMED_SYNC_FROM_LAST_CLICK = 1;

		/// <summary>
		/// Message used to reject a building upgrade's callback promise when the device is offline.
		/// </summary>
		private const string ERROR_NO_INTERNET_CONNECTION = "NO INTENET CONNECTION";
		
		/// <summary>
		/// Handle of the running claim sync coroutine, or null when none runs.
		/// StartResourceClaimedSyncCoroutine uses it as a guard against a second copy, and
		/// StopResourceClaimedSyncCoroutine needs it to stop the right one.
		/// </summary>
		private Coroutine _startResourceClaimedSyncCoroutine = null;
		
		#region Injections

		/// <summary>
		/// Used to resolve IServerCommunicator each time the ServerCommunicator property is read.
		/// </summary>
		[Inject]
		public IInjectionBinder InjectionBinder { get; private set; }

		[Inject]
		public IAdminModel AdminModel { get; private set; }

		/// <summary>
		/// Fills hash fields on every request made by GenerateServerRequest.
		/// </summary>
		[Inject]
		public IFullStateRequestHasher MockRequestHasher { get; private set; }

		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		[Inject]
		public IMultiplierService MultiplierService { get; private set; }

		/// <summary>
		/// Dispatched with the reply after a successful dice throw, just before the local player
		/// movement signal.
		/// </summary>
		[Inject]
		public ResponseDiceThrowSignal ResponseDiceThrowSignal { get; set; }

		/// <summary>
		/// Dispatched by ProcessUpgradeResponse with the reply and the client-side upgrade data
		/// once validation passes.
		/// </summary>
		[Inject]
		public ResponseBuildingUpgradeSignal ResponseBuildingUpgradeSignal { get; set; }

		[Inject]
		public ResponseGoToBoardSuccessSignal ResponseGoToBoardSuccessSignal { get; private set; }

		/// <summary>
		/// Dispatched only when a failed go-to-board reply still carries response data.
		/// </summary>
		[Inject]
		public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }

		[Inject]
		public ResponseAttackDiceThrowSuccessSignal ResponseAttackDiceThrowSuccessSignal { get; private set; }

		[Inject]
		public ResponseItemPurchaseSignal ResponseItemPurchaseSignal { get; private set; }

		/// <summary>
		/// Receives the whole response wrapper when a shop purchase fails validation, so listeners
		/// can inspect why.
		/// </summary>
		[Inject]
		public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }

		[Inject]
		public ResponsePiggyBankMiniGameResultSignal ResponsePiggyBankMiniGameResultSignal { get; private set; }
		
		/// <summary>
		/// Dispatched by FullStateUpdate whenever a reply carries full-state updates, on both
		/// success and failure paths.
		/// </summary>
		[Inject]
		public FullStateUpdateSignal FullStateUpdateSignal { get; private set; }

		[Inject]
		public ResponseLeaderboardSignal ResponseLeaderboardSignal { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		/// <summary>
		/// Checked by SendRequest and RequestBuildingUpgrade; when the internet is unreachable no
		/// request is sent.
		/// </summary>
		[Inject]
		public IConnectivityService ConnectivityService { get; set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; set; }

		/// <summary>
		/// Decides whether a reply counts as a success; the validation type and recovery type
		/// passed to it vary by endpoint.
		/// </summary>
		[Inject]
		public IResponseHandlingService ResponseHandlingService { get; set; }

		[Inject]
		public ILocalPlayerService LocalPlayerService { get; private set; }

		/// <summary>
		/// Source of claimed population resources that are attached to resource requests, and
		/// receiver of the pool values returned by the server.
		/// </summary>
		[Inject]
		public IPopulationService PopulationService { get; private set; }
		
		/// <summary>
		/// Subscribed to in Initialize so the communicator is reset when the context is torn down.
		/// </summary>
		[Inject]
		public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
		
		#endregion

		/// <summary>
		/// Assigned to LastReceivedOpLog on every session request. It starts as an empty instance
		/// and is replaced only through SetNextRequestOpLogMetadata, so one object is shared by
		/// every request until that call.
		/// </summary>
		private RemotePlayerOplogMetadata _nextRequestRemotePlayerOplogMetadata = new RemotePlayerOplogMetadata();

		/// <summary>
		/// Set only from a successful login reply. Requests generated before that carry null here
		/// and in _sessionToken.
		/// </summary>
		private string _userId;
		private string _sessionToken;
		/// <summary>
		/// Requests sent but not yet answered. SendRequest increments it after handing off the
		/// request, and the response callback decrements it. If the communicator answers
		/// synchronously, the decrement runs first and the count briefly drops below zero before
		/// returning to its previous value.
		/// </summary>
		private int _requestsCounter;

		/// <summary>
		/// Raised for every non-null response after the per-request callback, with the response
		/// data, which may be null.
		/// </summary>
		public event Action<BaseServerResponse> ResponseReceived;

		#region Public methods

		/// <summary>
		/// Runs after injection, so the destroy signal is available; the subscription is what ties
		/// the communicator's reset to this context's lifetime.
		/// </summary>
		[PostConstruct]
		public void Initialize() {
			ContextBeingDestroyedSignal.AddListener(OnContextBeingDestroyed);
		}

		/// <summary>
		/// Resets the communicator currently bound in the injector, since the property resolves it
		/// on each read.
		/// </summary>
		private void OnContextBeingDestroyed() {
			ServerCommunicator.Reset();
		}
		
		/// <summary>
		/// True while at least one request sent through SendRequest is still awaiting its callback.
		/// Requests sent directly on the communicator, such as settings updates, are not counted.
		/// </summary>
		public bool HasRequestsInQueue {
			get { return _requestsCounter > 0; }
		}

		/// <summary>
		/// Does nothing while a sync coroutine is already running, so repeated claims do not stack
		/// several timers. The coroutine runs on a helper game object because this class has no
		/// MonoBehaviour of its own.
		/// </summary>
		public void StartResourceClaimedSyncCoroutine() {
			if (_startResourceClaimedSyncCoroutine != null) {
				return;
			}
			_startResourceClaimedSyncCoroutine = JellyMonoHelper.HelperGameObject.StartCoroutine(ResourceClaimedSyncCoroutine());
		}
		
		/// <summary>
		/// Called from the send path once a request has carried the pending claim, so the coroutine
		/// does not send the same claim a second time.
		/// </summary>
		private void StopResourceClaimedSyncCoroutine() {
			if (_startResourceClaimedSyncCoroutine == null) {
				return;
			}
			
			JellyMonoHelper.HelperGameObject.StopCoroutine(_startResourceClaimedSyncCoroutine);
			_startResourceClaimedSyncCoroutine = null;
		}
		
		/// <summary>
		/// Waits 5 s, then polls every 1 s until the last claim is at least 1 old, and only then
		/// sends a non-zero claim. For example, if the last claim happens at 4.6 s, the check at 5
		/// s sees 0.4, waits until 6 s, sees 1.4 and sends. Sending goes through SendRequest, which
		/// already clears the handle via StopResourceClaimedSyncCoroutine. The final assignment
		/// still covers the cases where nothing is sent: a zero claim, or an offline device, in
		/// which case the claim stays pending.
		/// </summary>
		private IEnumerator ResourceClaimedSyncCoroutine() {
			yield return new WaitForSeconds(DELAY_BEFORE_POPULATION_RESOURCE_CLAIMED_SYNC);
			while (PopulationService.TimeSinceLastClaim() < DELAY_RESOURCE_CLAIMED_SYNC_FROM_LAST_CLICK) {
				yield return new WaitForSeconds(DELAY_RESOURCE_CLAIMED_SYNC_FROM_LAST_CLICK);
			}
			
			if (!PopulationService.ResourcesClaimed.IsZero) {
				CollectBunniesResources(PopulationService.ResourcesClaimed, PopulationService.CurrentResourcesType);
			}
			
			_startResourceClaimedSyncCoroutine = null;
		}

		/// <summary>
		/// Not cached. Each access asks the injector, so whichever communicator is bound at that
		/// moment is used, including after a reset.
		/// </summary>
		public IServerCommunicator ServerCommunicator {
			get { return InjectionBinder.GetInstance<IServerCommunicator>(); }
		}

		/// <summary>
		/// Login bypasses GenerateServerRequest and SendSessionRequest because no user id or
		/// session token exists yet, so the request carries neither hashes nor oplog metadata.
		/// EndTutorial is true only when an avatar was selected and null otherwise. The returned
		/// promise succeeds with the login reply or fails with a GameServerCommunicationException
		/// built from the reply.
		/// </summary>
		public virtual StrangePromiseApi.IPromise<ServerResponseLogin> RequestLogin(RequestLoginData requestLoginData) {
			StrangePromiseImpl.Promise<ServerResponseLogin> loginPromise = new StrangePromiseImpl.Promise<ServerResponseLogin>();

			ServerRequestLogin serverRequestLogin = new ServerRequestLogin {
				AccessToken = requestLoginData.FBAccessToken,
				FBBusinessToken = requestLoginData.FBBusinessToken,
				CountryCode = requestLoginData.CountryCode,
				FBID = requestLoginData.FBID,
				TPID = requestLoginData.TPID,
				UDID = requestLoginData.UDID,
				DeviceToken = requestLoginData.PushNotificationsToken,
				Platform = requestLoginData.Platform.ToServerPlatformType(),
				GameVersion = ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleVersion,
				EndTutorial = requestLoginData.SelectedAvatarId.HasValue ? true : (bool?)null,
				AvatarIndex = requestLoginData.SelectedAvatarId,
				Name = requestLoginData.Name,
				OperatingSystem = SystemInfo.operatingSystem,
				IDFA = MideRel.JellyAdIdentifier.JellyAdIdentifierUtil.GetAdvertisingIdentifier()
			};

			// The originating request is ignored; only the response decides how the login promise
			// is settled.
			Action<ServerRequestLogin, Response<ServerResponseLogin>> responseCallback = (
				ServerRequestLogin originRequest, Response<ServerResponseLogin> response)
				=> { InternalProcessLoginResponse(response, loginPromise);
			};

			SendRequest<ServerRequestLogin, ServerResponseLogin>(ServerEndpointsConsts.LOGIN, serverRequestLogin, responseCallback);
			return loginPromise;
		}
		
		/// <summary>
		/// Settles the promise with no value. When validation fails it is rejected with a null
		/// exception, so callers get no error details.
		/// </summary>
		public IPromise GetTwitterShareRewards() {
		        Promise promise = new Promise();

		        ServerRequestTwitterRewards serverRequestTwitterRewards = GenerateServerRequest<ServerRequestTwitterRewards>();

		        Action<ServerRequestTwitterRewards, Response<ServerResponseTwitterRewards>> responseCallback
		                = (ServerRequestTwitterRewards r, Response<ServerResponseTwitterRewards> response) => {
		                          if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.CLAIM_TWITTER_REWARD)) {
		                                  promise.Reject(null);
		                                  return;
		                          }

		                          promise.Resolve();
		                  };

		        SendSessionRequest<ServerRequestTwitterRewards, ServerResponseTwitterRewards>(ServerEndpointsConsts.CLAIM_TWITTER_REWARD, serverRequestTwitterRewards, responseCallback);

		        return promise;
		}

		/// <summary>
		/// Attaches the attribution id and raw conversion data to a session request; the reply is
		/// handled by InternalProcessSetAttributionDataResponse.
		/// </summary>
		public StrangePromiseApi.IPromise<ServerResponseSetAttributionData> SendAttributionData(string appsflyerId, string rawConversionData) {
			StrangePromiseImpl.Promise<ServerResponseSetAttributionData> setAttributionDataPromise = new StrangePromiseImpl.Promise<ServerResponseSetAttributionData>();
			
			ServerRequestSetAttributionData serverRequestSetAttributionData = GenerateServerRequest<ServerRequestSetAttributionData>();
			serverRequestSetAttributionData.AppsFlyerId = appsflyerId;
			serverRequestSetAttributionData.RawAttributionData = rawConversionData;

			Action<ServerRequestSetAttributionData, Response<ServerResponseSetAttributionData>> responseCallback
				= ((ServerRequestSetAttributionData r, Response<ServerResponseSetAttributionData> response)
					=> { InternalProcessSetAttributionDataResponse(response, setAttributionDataPromise);});

			SendSessionRequest<ServerRequestSetAttributionData, ServerResponseSetAttributionData>(ServerEndpointsConsts.SET_ATTRIBUTION_DATA, serverRequestSetAttributionData, responseCallback);
			return setAttributionDataPromise;
		}

		/// <summary>
		/// Sends the push token together with the device language, taken as the name of Unity's
		/// SystemLanguage value. Rejection carries the server error message when one exists.
		/// </summary>
		public IPromise<BaseServerResponse> RegisterPushToken(string pushToken) {
			ServerRequestRegisterPushToken serverRequestCredentials = 
				GenerateServerRequest<ServerRequestRegisterPushToken>();
			serverRequestCredentials.DeviceToken = pushToken;
			serverRequestCredentials.Language = Application.systemLanguage.ToString();

			Promise<BaseServerResponse> promise = new Promise<BaseServerResponse>();
			
			Action<ServerRequestRegisterPushToken, Response<BaseServerResponse>> responseCallback
				= ((ServerRequestRegisterPushToken r, Response<BaseServerResponse> response) => { 
					InternalProcessRegisterPushToken(response, promise);});
			
			SendSessionRequest<ServerRequestRegisterPushToken, BaseServerResponse>(ServerEndpointsConsts.REGISTER_PUSH_TOKEN, serverRequestCredentials, responseCallback);
			return promise;
		}

		private void InternalProcessRegisterPushToken(Response<BaseServerResponse> response, Promise<BaseServerResponse> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.REGISTER_PUSH_TOKEN)) {
				// The error message is read null-safely, because a failure can arrive without a
				// server response.
				promise.Reject(new Exception(response.ServerResponse == null ? null : response.ServerResponse.ErrorMessage));
				return;
			}

			promise.Resolve(response.ResponseData);
		}

		/// <summary>
		/// Invalid resources are not sent at all. The promise resolves at once with a NullRequest
		/// result instead of rejecting, so callers must check Result. Otherwise the cast succeeds
		/// because PromiseSessionRequest always builds a Promise of the response type.
		/// </summary>
		public IPromise<BaseServerResponse> SetPlayerResources(PlayerResourcesFieldModel resources) {
			Promise<BaseServerResponse> promise = new Promise<BaseServerResponse>();

			if (!resources.IsValid()) {
				BaseServerResponse responseNoResources = new BaseServerResponse {
					Result = ServerResponseStatusType.NullRequest
				};

				promise.Resolve(responseNoResources);
				return promise;
			}

			ServerRequestChangePlayerState serverRequestChangePlayerState = GenerateServerRequest<ServerRequestChangePlayerState>();
			serverRequestChangePlayerState.ChangeablePlayerFields = ChangeablePlayerFields.CreatePlayerFieldsWithResources(resources);

			promise = (Promise<BaseServerResponse>)PromiseSessionRequest<ServerRequestChangePlayerState, BaseServerResponse>(
				serverRequestChangePlayerState, ServerEndpointsConsts.AUTOMATION_SET_PLAYER_STATE);

			return promise;
		}
		
		/// <summary>
		/// When cheatForceReward is true, the request asks the server to assume the video was
		/// watched. The trigger records which flow asked for the reward.
		/// </summary>
		public StrangePromiseApi.IPromise<ServerResponseVideoReward> GetVideoRewards(RewardVideoSequenceTriggerType trigger, bool cheatForceReward = false) {
			ServerRequestVideoReward request = GenerateServerRequest<ServerRequestVideoReward>();
			request.CheatAssumeUserWatchedVideo = cheatForceReward;
			request.TriggeredBy = trigger;

			StrangePromiseImpl.Promise<ServerResponseVideoReward> promise = new StrangePromiseImpl.Promise<ServerResponseVideoReward>();
			
			Action<ServerRequestVideoReward, Response<ServerResponseVideoReward>> responseCallback
				= ((ServerRequestVideoReward r, Response<ServerResponseVideoReward> response)
					=> { InternalProcessGetVideoRewardsResponse(response, promise);});
		
			SendSessionRequest<ServerRequestVideoReward, ServerResponseVideoReward>(ServerEndpointsConsts.CLAIM_VIDEO_REWARD, request, responseCallback);
			return promise;
		}

		/// <summary>
		/// Failure is reported with a null exception, so listeners learn only that validation
		/// failed, with no message.
		/// </summary>
		private void InternalProcessGetVideoRewardsResponse(Response<ServerResponseVideoReward> response, StrangePromiseApi.IPromise<ServerResponseVideoReward> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.CLAIM_VIDEO_REWARD)) {
								promise.ReportFail(null);
								return;
			}

			promise.Dispatch(response.ResponseData);
		}

		/// <summary>
		/// On success the reply data is dispatched; on failed validation it reports failure with no
		/// exception.
		/// </summary>
		private void InternalProcessSetAttributionDataResponse(Response<ServerResponseSetAttributionData> response, StrangePromiseApi.IPromise<ServerResponseSetAttributionData> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.SET_ATTRIBUTION_DATA)) {
				promise.ReportFail(null);
				return;
			}
			
			promise.Dispatch(response.ResponseData);	
		}
		
		/// <summary>
		/// Fire-and-forget: there is no callback, so the reply is seen only through
		/// ResponseReceived and the population claim handling in SendRequest.
		/// </summary>
		public virtual void RequestMissingOpLogs() {
			BaseServerRequest baseServerRequest = GenerateServerRequest<BaseServerRequest>();
			SendSessionRequest<BaseServerRequest, BaseServerResponse>(ServerEndpointsConsts.GET_MISSING_OPLOGS, baseServerRequest);
		}

		/// <summary>
		/// Affects every session request sent after this call. Requests already sent keep the
		/// metadata they were stamped with.
		/// </summary>
		public void SetNextRequestOpLogMetadata(RemotePlayerOplogMetadata remotePlayerOplogMetadata) {
			_nextRequestRemotePlayerOplogMetadata = remotePlayerOplogMetadata;
		}

		#endregion

		/// <summary>
		/// Login passes FailedResponseRecoveryType.None rather than the FullStateOrReconnect used
		/// by most other endpoints, and turns a failure into a typed exception carrying the error
		/// code. Only on success are the user id and session token stored; every later generated
		/// request depends on them, so login must complete before other calls.
		/// </summary>
		private void InternalProcessLoginResponse(Response<ServerResponseLogin> response,
		                                          StrangePromiseImpl.Promise<ServerResponseLogin> loginPromise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.LOGIN, ResponseValidationType.All, FailedResponseRecoveryType.None)) {
				GameServerCommunicationException<ServerResponseLogin> exception = GetGameServerException(
					ServerEndpointsConsts.LOGIN, response);
				loginPromise.ReportFail(exception);
				return;
			}

			_userId = response.ResponseData.Key;
			_sessionToken = response.ResponseData.Player.SessionToken;

			loginPromise.Dispatch(response.ResponseData);
		}

		/// <summary>
		/// A debug dice result set in the admin model is copied into this request and then cleared,
		/// so it affects exactly one throw. The current multiplier id is sent with every throw.
		/// </summary>
		public void RequestThrowDice() {
			ServerRequestThrowDice serverRequestThrowDice = GenerateServerRequest<ServerRequestThrowDice>();

			if (AdminModel.NextThrowDiceResult != null) {
				serverRequestThrowDice.DebugDiceResult = new List<byte>(AdminModel.NextThrowDiceResult);
				AdminModel.NextThrowDiceResult = null;
			}
			
			serverRequestThrowDice.MultiplierId = MultiplierService.CurrentMultiplierId;
			
			SendSessionRequest<ServerRequestThrowDice, ServerResponseDiceThrow>(ServerEndpointsConsts.THROW_DICE, serverRequestThrowDice,  ProcessThrowResponse);
		}

		/// <summary>
		/// Full-state updates are applied before validation, so server state in a failed reply
		/// still reaches the game. Only a valid reply dispatches the throw result and then starts
		/// player movement, in that order.
		/// </summary>
		protected virtual void ProcessThrowResponse(ServerRequestThrowDice serverRequestThrowDice, Response<ServerResponseDiceThrow> response) {
			FullStateUpdate(response.ResponseData);

			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.THROW_DICE)) {
				return;
			}

			ResponseDiceThrowSignal.Dispatch(response.ResponseData);
			LocalPlayerService.PlayerMovementStartSignal.Dispatch();
		}

		/// <summary>
		/// Checks connectivity here even though SendRequest does too. SendRequest's offline branch
		/// never calls back, so without this check IsProcessingQuest would stay set and the
		/// callback promise would never settle.
		/// </summary>
		public void RequestBuildingUpgrade(BuildingUpgradeRequestContext context, BKResource visualPrice, int? fillerPercent = null) {
			if (!ConnectivityService.IsInternetReachable) {
				PlayerEngagementService.IsProcessingQuest = false;
				if (context.CallbackPromise != null) {
					context.CallbackPromise.RejectWithGenericException(ERROR_NO_INTERNET_CONNECTION);
				}
				ConnectivityService.ShowNoConnection(false);
				return;
			}
			
			ServerRequestBuildingUpgrade serverRequestBuildingUpgrade = GenerateServerRequest<ServerRequestBuildingUpgrade>();
			serverRequestBuildingUpgrade.BuildingIndexToUpgrade = context.QuestData.BuildingIndexToUpgrade;
			serverRequestBuildingUpgrade.ExpectedPrice = visualPrice;

			BuildingUpgradeRequestData buildingUpgradeRequestData = new BuildingUpgradeRequestData {
				BuildingUpgradeData = context.QuestData,
				IsFiredFromQuestMenu = context.IsFromQuestMenu,
				VisualPrice = visualPrice,
				FillerPercent = fillerPercent
			};

			// The upgrade data is built here and captured by the callback, because the server
			// reply alone does not carry the visual price, filler percent or quest-menu origin.
			SendSessionRequest<ServerRequestBuildingUpgrade, ServerResponseBuildingUpgrade>(
			    ServerEndpointsConsts.BUILD, serverRequestBuildingUpgrade,
			    (ServerRequestBuildingUpgrade originalRequest, Response<ServerResponseBuildingUpgrade> response) => {
				// CallbackPromise is settled after processing: resolved on success, rejected when
				// validation failed.
				bool upgraded = ProcessUpgradeResponse(originalRequest, response, buildingUpgradeRequestData);
				if (context.CallbackPromise != null) {
					if (upgraded) {
						context.CallbackPromise.Resolve();
					} else {
						context.CallbackPromise.RejectWithGenericException("Building upgrade failed");
					}
				}
			});
		}

		/// <summary>
		/// Returns whether the upgrade succeeded, which the caller uses to settle the callback
		/// promise. An UnsyncedData result switches recovery to None; any other failure asks for a
		/// full state or reconnect. On failure IsProcessingQuest is cleared so quest flow is not
		/// left blocked.
		/// </summary>
		private bool ProcessUpgradeResponse(ServerRequestBuildingUpgrade serverRequestBuildingUpgrade,
			Response<ServerResponseBuildingUpgrade> response, BuildingUpgradeRequestData buildingUpgradeRequestData) {
			FullStateUpdate(response.ResponseData);
			
			FailedResponseRecoveryType recoveryType = FailedResponseRecoveryType.FullStateOrReconnect;
			
			// The null check comes first because a communication failure can leave ResponseData
			// empty.
			if (response.ResponseData != null && response.ResponseData.Result == ServerResponseStatusType.UnsyncedData) {
				recoveryType = FailedResponseRecoveryType.None;
			}

			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.BUILD, ResponseValidationType.All, recoveryType)) {
					PlayerEngagementService.IsProcessingQuest = false;
					return false;
			}

			ResponseBuildingUpgradeSignal.Dispatch(response.ResponseData, buildingUpgradeRequestData);
			return true;
		}

		/// <summary>
		/// Passes rejectOnLogicalErrors so a logical server error rejects the promise rather than
		/// resolving it with an error result.
		/// </summary>
		public IPromise<ServerResponseLandingQuestPurchase> RequestLandingQuestPurchase() {
			ServerRequestLandingQuestPurchase serverRequestPurchase = GenerateServerRequest<ServerRequestLandingQuestPurchase>();
			
			return PromiseSessionRequest<ServerRequestLandingQuestPurchase, ServerResponseLandingQuestPurchase>(
					serverRequestPurchase, ServerEndpointsConsts.BUY_LANDING_QUEST, rejectOnLogicalErrors:true);
		}

		/// <summary>
		/// Copies travel type, friend identifiers and revenge index from the caller's data. The
		/// same data object is passed to the success signal together with the reply.
		/// </summary>
		public void RequestGoToBoard(RequestGoToBoardData requestGoToBoardData) {
			ServerRequestGoToBoard serverRequestGoToBoard = GenerateServerRequest<ServerRequestGoToBoard>();
			serverRequestGoToBoard.TravelToType = requestGoToBoardData.TravelToType;
			serverRequestGoToBoard.FriendPublicPlayerId = requestGoToBoardData.FriendPublicPlayerId;
			serverRequestGoToBoard.FriendFBID = requestGoToBoardData.FriendFBID;
			serverRequestGoToBoard.RevengeIndex = requestGoToBoardData.RevengeIndex;

			SendSessionRequest<ServerRequestGoToBoard, ServerResponseGoToBoard>(ServerEndpointsConsts.GO_TO_OTHER_BOARD, serverRequestGoToBoard, (ServerRequestGoToBoard serverRequest, Response<ServerResponseGoToBoard> serverResponse) => {
				FullStateUpdate(serverResponse.ResponseData);

				if (!ResponseHandlingService.ValidateResponse(serverResponse, ServerEndpointsConsts.GO_TO_OTHER_BOARD)) {
					HandleGoToOtherBoardError(serverResponse);
                    return;
                }

				ResponseGoToBoardSuccessSignal.Dispatch(requestGoToBoardData, serverResponse.ResponseData);
			});
		}

		/// <summary>
		/// A failure without response data, such as a lost connection, dispatches no failure
		/// signal; only replies the server actually returned do.
		/// </summary>
		private void HandleGoToOtherBoardError(Response<ServerResponseGoToBoard> response) {
			ServerResponseGoToBoard serverResponseData = response.ResponseData;
			if (serverResponseData == null) {
				return;
			}

			ResponseGoToBoardFailedSignal.Dispatch(serverResponseData);
		}

		/// <summary>
		/// Same one-shot debug dice handling as RequestThrowDice, but no multiplier is sent for
		/// attack throws.
		/// </summary>
		public void RequestAttackThrowDice() {
			ServerRequestAttackThrowDice serverRequestAttackThrowDice = GenerateServerRequest<ServerRequestAttackThrowDice>();

			if (AdminModel.NextThrowDiceResult != null) {
				serverRequestAttackThrowDice.DebugDiceResult = new List<byte>(AdminModel.NextThrowDiceResult);
				AdminModel.NextThrowDiceResult = null;
			}
			
			SendSessionRequest<ServerRequestAttackThrowDice, ServerResponseAttackThrowDice>(ServerEndpointsConsts.REMOTE_THROW_DICE, serverRequestAttackThrowDice,  ProcessAttackThrowDiceResponse);
		}

		/// <summary>
		/// As with normal throws, full state is applied first, and only a valid reply dispatches
		/// the attack result and starts movement.
		/// </summary>
		void ProcessAttackThrowDiceResponse(ServerRequestAttackThrowDice serverRequestAttackThrowDice, Response<ServerResponseAttackThrowDice> response) {
			FullStateUpdate(response.ResponseData);

			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.REMOTE_THROW_DICE)) {
				return;
			}

			ResponseAttackDiceThrowSuccessSignal.Dispatch(response.ResponseData);
			LocalPlayerService.PlayerMovementStartSignal.Dispatch();
		}

		/// <summary>
		/// Promise-based with communication-only validation, so a logical error resolves with the
		/// reply rather than rejecting.
		/// </summary>
		public IPromise<ServerResponseChooseJailAction> RequestChooseJailAction(JailActionType actionType) {
			ServerRequestChooseJailAction serverRequestChooseJailAction = GenerateServerRequest<ServerRequestChooseJailAction>();
			serverRequestChooseJailAction.ActionType = actionType;
			return PromiseSessionRequest<ServerRequestChooseJailAction, ServerResponseChooseJailAction>(
				serverRequestChooseJailAction, ServerEndpointsConsts.CHOOSE_JAIL_ACTION);
		}

		#region Leaderboard

		/// <summary>
		/// Result arrives only through ResponseLeaderboardSignal; a failed request dispatches
		/// nothing.
		/// </summary>
		public void RequestLeaderboard(LeaderBoardType leaderBoardType) {
			ServerRequestLeaderboard serverRequestLeaderboard = GenerateServerRequest<ServerRequestLeaderboard>();
			serverRequestLeaderboard.LeaderboardType = leaderBoardType;

			SendSessionRequest<ServerRequestLeaderboard, ServerResponseLeaderboard>(ServerEndpointsConsts.LEADERBOARD, serverRequestLeaderboard, ResponseLeaderboard);
		}

		/// <summary>
		/// A missing leaderboard is replaced with an empty list before dispatch, so listeners
		/// always receive a non-null list.
		/// </summary>
		void ResponseLeaderboard(ServerRequestLeaderboard serverRequestLeaderboard, Response<ServerResponseLeaderboard> response) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.LEADERBOARD)) {
				return;
			}

			if (response.ResponseData.Leaderboard == null) {
				response.ResponseData.Leaderboard = new List<BasePlayer>();
			}
			
			ResponseLeaderboardSignal.Dispatch(response.ResponseData.Leaderboard, response.ResponseData.LeaderboardType);
		}

		#endregion
		#region Shop

		/// <summary>
		/// The purchase source is captured by the lambda because the server reply does not carry
		/// it, yet the success signal needs it.
		/// </summary>
		public void RequestPurchaseItem(string itemId, PurchaseItemSourceType purchaseSourceType) {
			ServerRequestPurchaseItem serverRequestPurchaseItem = GenerateServerRequest<ServerRequestPurchaseItem>();
			serverRequestPurchaseItem.ItemsBundleIdToPurchase = itemId;

			SendSessionRequest<ServerRequestPurchaseItem, ServerResponsePurchaseItem>(ServerEndpointsConsts.PURCHASE_SHOP_ITEM, serverRequestPurchaseItem,
			    (ServerRequestPurchaseItem item, Response<ServerResponsePurchaseItem> response) => {
					ResponsePurchaseItem(item, response, purchaseSourceType);
				});
		}

		/// <summary>
		/// Both outcomes dispatch a signal, so listeners hear about every response that reaches
		/// this method, success or failure.
		/// </summary>
		void ResponsePurchaseItem(ServerRequestPurchaseItem serverRequestPurchaseItem, Response<ServerResponsePurchaseItem> response, PurchaseItemSourceType purchaseSourceType) {
		        if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.PURCHASE_SHOP_ITEM)) {
		                PostFailedItemPurchaseSignal.Dispatch(response);
		                return;
		        }

		        ResponseItemPurchaseSignal.Dispatch(response, purchaseSourceType);
		}

		#endregion

		#region PiggyBank

		/// <summary>
		/// The mini-game result percent is sent as the player's steal percent; the outcome arrives
		/// through ResponsePiggyBankMiniGameResult.
		/// </summary>
		public void RequestPiggyBankMiniGameResult(float miniGameResultPercent) {
			ServerRequestPiggyBankMiniGame requestPiggyBankMiniGame = GenerateServerRequest<ServerRequestPiggyBankMiniGame>();
			requestPiggyBankMiniGame.PlayerStealPercent = miniGameResultPercent;
			
			SendSessionRequest<ServerRequestPiggyBankMiniGame, ServerResponsePiggyBankMiniGame>(ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT, requestPiggyBankMiniGame, ResponsePiggyBankMiniGameResult);
		}

		#endregion
		#region King
		/// <summary>
		/// Reports failure with a null exception when validation fails and dispatches the reply
		/// otherwise.
		/// </summary>
		public StrangePromiseApi.IPromise<ServerResponseSteal> RequestStealFromKing(byte stealIndex) {
			StrangePromiseImpl.Promise<ServerResponseSteal> promise = new StrangePromiseImpl.Promise<ServerResponseSteal>();

			ServerRequestSteal serverRequestSteal = GenerateServerRequest<ServerRequestSteal>();
			serverRequestSteal.StealIndex = stealIndex;

			Action<ServerRequestSteal, Response<ServerResponseSteal>> responseCallback
				= ((ServerRequestSteal unused, Response<ServerResponseSteal> response)
					=> { InternalProcessStealResponse(response, promise);});
			
			SendSessionRequest<ServerRequestSteal, ServerResponseSteal>(ServerEndpointsConsts.CARROT_KING_MINIGAME, serverRequestSteal, responseCallback);
			return promise;
		}
		#endregion

		/// <summary>
		/// Uses BaseServerResourceRequest, so any pending population claim is attached to this
		/// request by the send path.
		/// </summary>
		public StrangePromiseApi.IPromise<ServerResponseCollectJailFine> RequestCollectJailFine() {
			StrangePromiseImpl.Promise<ServerResponseCollectJailFine> promise = new StrangePromiseImpl.Promise<ServerResponseCollectJailFine>();

			BaseServerResourceRequest serverRequestCollectJailFine = GenerateServerRequest<BaseServerResourceRequest>();
			
			Action<BaseServerResourceRequest, Response<ServerResponseCollectJailFine>> responseCallback
				= ((BaseServerResourceRequest unused, Response<ServerResponseCollectJailFine> response)
					=> { InternalProcessCollectJailFine(response, promise);});
			
			SendSessionRequest<BaseServerResourceRequest, ServerResponseCollectJailFine>(ServerEndpointsConsts.COLLECT_JAIL_FINE, serverRequestCollectJailFine, responseCallback);

			return promise;
		}
		
		/// <summary>
		/// Communication-only validation: a logical error still resolves with the reply.
		/// </summary>
		public IPromise<ServerResponseGatchaState> RequestGatchaState() {
			ServerRequestGatchaState request = GenerateServerRequest<ServerRequestGatchaState>();
			return PromiseSessionRequest<ServerRequestGatchaState, ServerResponseGatchaState>(request, ServerEndpointsConsts.GET_GATCHA_STATE);
		}

		/// <summary>
		/// Calls the communicator directly instead of SendRequest. That skips the connectivity
		/// check, the in-flight counter, oplog metadata, claim attaching and ResponseReceived, and
		/// this request is the only one whose callback receives just the response.
		/// </summary>
		public StrangePromiseApi.IPromise<ServerResponseUpdateSettings> RequestUpdateSettings(bool pushEnabled) {
			StrangePromiseImpl.Promise<ServerResponseUpdateSettings> promise = new StrangePromiseImpl.Promise<ServerResponseUpdateSettings>();
			
			ServerRequestUpdateSettings request = GenerateServerRequest<ServerRequestUpdateSettings>();
			request.IsPushEnabled = pushEnabled;

			Action<Response<ServerResponseUpdateSettings>> responseCallback =
				(Response<ServerResponseUpdateSettings> response) => {InternalProcessUpdateSettings(response, promise);};

			ServerCommunicator.SendRequest<ServerRequestUpdateSettings, ServerResponseUpdateSettings>(
				ServerEndpointsConsts.UPDATE_SETTINGS, request, responseCallback);
			
			return promise;
		}
		
		#region Friend connection

		/// <summary>
		/// Returns an RSG promise rather than a Strange one. It is rejected with an exception
		/// naming the server error when validation fails.
		/// </summary>
		public IPromise<ServerResponseApproveFriendRequest> ApproveFriendRequest(string playerPublicId) {
			Promise<ServerResponseApproveFriendRequest> promise = new Promise<ServerResponseApproveFriendRequest>();

			ServerRequestApproveFriendRequest request = GenerateServerRequest<ServerRequestApproveFriendRequest>();
			request.PlayerPublicIdToApprove = playerPublicId;

			Action<ServerRequestApproveFriendRequest, Response<ServerResponseApproveFriendRequest>> responseCallback
				= ((ServerRequestApproveFriendRequest unused, Response<ServerResponseApproveFriendRequest> response)
					=> { InternalProcessApproveFriendResponse(response, promise);});
			
			SendSessionRequest<ServerRequestApproveFriendRequest, ServerResponseApproveFriendRequest>(ServerEndpointsConsts.APPROVE_FRIEND_REQUEST, request, responseCallback);
			return promise;
		}

		/// <summary>
		/// Sends the public id to ignore. On failed validation the promise is rejected with a
		/// message that includes the server error when one exists.
		/// </summary>
		public IPromise<ServerResponseIgnoreFriendRequest> IgnoreFriendRequest(string playerPublicId) {
			Promise<ServerResponseIgnoreFriendRequest> promise = new Promise<ServerResponseIgnoreFriendRequest>();

			ServerRequestIgnoreFriendRequest request = GenerateServerRequest<ServerRequestIgnoreFriendRequest>();
			request.PlayerPublicIdToIgnore = playerPublicId;

			Action<ServerRequestIgnoreFriendRequest, Response<ServerResponseIgnoreFriendRequest>> responseCallback
				= ((ServerRequestIgnoreFriendRequest unused, Response<ServerResponseIgnoreFriendRequest> response)
					=> { InternalProcessIgnoreFriendResponse(response, promise);});
			
			SendSessionRequest<ServerRequestIgnoreFriendRequest, ServerResponseIgnoreFriendRequest>(ServerEndpointsConsts.IGNORE_FRIEND_REQUEST, request, responseCallback);
			
			return promise;
		}
		
		/// <summary>
		/// The error text is read null-safely because a failed request may have no server response.
		/// </summary>
		private void InternalProcessApproveFriendResponse(Response<ServerResponseApproveFriendRequest> response,
			Promise<ServerResponseApproveFriendRequest> promise) {
			
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.APPROVE_FRIEND_REQUEST)) {
				promise.Reject(new Exception("Could not approve friend " + (response.ServerResponse == null ? null : response.ServerResponse.ErrorMessage)));
				return;
			}

			promise.Resolve(response.ResponseData);
		}

		private void InternalProcessIgnoreFriendResponse(Response<ServerResponseIgnoreFriendRequest> response,
		                                                 Promise<ServerResponseIgnoreFriendRequest> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.IGNORE_FRIEND_REQUEST)) {
				promise.Reject(new Exception("Could not ignore friend " + (response.ServerResponse == null ? null : response.ServerResponse.ErrorMessage)));
				return;
			}

			promise.Resolve(response.ResponseData);
		}

		#endregion

		/// <summary>
		/// The client's expected price is sent with the request; InternalProcessBuyQuestItems
		/// settles the promise.
		/// </summary>
		public IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems(int expectedPrice) {
			ServerRequestBuyQuestItems request = GenerateServerRequest<ServerRequestBuyQuestItems>();
			request.ExpectedPrice = expectedPrice;

			Promise<ServerResponseBuyQuestItems> promise = new Promise<ServerResponseBuyQuestItems>();
			
			Action<ServerRequestBuyQuestItems, Response<ServerResponseBuyQuestItems>> responseCallback
				= ((ServerRequestBuyQuestItems unused, Response<ServerResponseBuyQuestItems> response)
					=> { InternalProcessBuyQuestItems(response, promise);});
			
			SendSessionRequest<ServerRequestBuyQuestItems, ServerResponseBuyQuestItems>(ServerEndpointsConsts.BUY_QUEST_ITEMS, request, responseCallback);
			return promise;
		}

		/// <summary>
		/// The promise arrives typed as the interface and is cast back with as. The only caller in
		/// this class passes a concrete Promise, so the cast yields the object it created.
		/// </summary>
		private void InternalProcessBuyQuestItems(Response<ServerResponseBuyQuestItems> response, IPromise<ServerResponseBuyQuestItems> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.BUY_QUEST_ITEMS)) {
				(promise as Promise<ServerResponseBuyQuestItems>).Reject(new Exception("Could not buy quest items " + (response.ServerResponse == null ? null : response.ServerResponse.ErrorMessage)));
				return;
			}
			
			(promise as Promise<ServerResponseBuyQuestItems>).Resolve(response.ResponseData);       
		}
		
		/// <summary>
		/// Asks the server to move the player to the next layout; the result is delivered by
		/// InternalProcessLayoutTransition.
		/// </summary>
		public IPromise<ServerResponseLayoutTransition> RequestLayoutTransition() {
			ServerRequestLayoutTransition request = GenerateServerRequest<ServerRequestLayoutTransition>();
			Promise<ServerResponseLayoutTransition> promise = new Promise<ServerResponseLayoutTransition>();
			
			Action<ServerRequestLayoutTransition, Response<ServerResponseLayoutTransition>> responseCallback
				= ((ServerRequestLayoutTransition unused, Response<ServerResponseLayoutTransition> response)
					=> { InternalProcessLayoutTransition(response, promise);});
			
			SendSessionRequest<ServerRequestLayoutTransition, ServerResponseLayoutTransition>(ServerEndpointsConsts.LAYOUT_TRANSITION, request, responseCallback);
			return promise;
		}
		
		/// <summary>
		/// Same pattern as InternalProcessBuyQuestItems: the interface-typed promise is cast back
		/// to the concrete promise created by the caller before it is rejected or resolved.
		/// </summary>
		private void InternalProcessLayoutTransition(Response<ServerResponseLayoutTransition> response, IPromise<ServerResponseLayoutTransition> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.LAYOUT_TRANSITION)) {
				(promise as Promise<ServerResponseLayoutTransition>).Reject(new Exception("Could not move to the next layout " + (response.ServerResponse == null ? null : response.ServerResponse.ErrorMessage)));
				return;
			}

			(promise as Promise<ServerResponseLayoutTransition>).Resolve(response.ResponseData);
		}

		#region Friend Prize

		/// <summary>
		/// Strange promise with a prize id; failure reports an exception whose message embeds the
		/// server error.
		/// </summary>
		public StrangePromiseApi.IPromise<ServerResponseClaimFriendPrize> RequestClaimFriendPrize(string prizeId) {
			ServerRequestClaimFriendPrize request = GenerateServerRequest<ServerRequestClaimFriendPrize>();
			request.PrizeId = prizeId;

			StrangePromiseImpl.Promise<ServerResponseClaimFriendPrize> promise = new StrangePromiseImpl.Promise<ServerResponseClaimFriendPrize>();
			
			Action<ServerRequestClaimFriendPrize, Response<ServerResponseClaimFriendPrize>> responseCallback
				= ((ServerRequestClaimFriendPrize unused, Response<ServerResponseClaimFriendPrize> response)
					=> { InternalProcessClaimFriendPrizeResponse(response, promise);});
			
			SendSessionRequest<ServerRequestClaimFriendPrize, ServerResponseClaimFriendPrize>(ServerEndpointsConsts.CLAIM_FRIEND_PRIZE, request, responseCallback);
			
			return promise;
		}

		private void InternalProcessClaimFriendPrizeResponse(Response<ServerResponseClaimFriendPrize> response, StrangePromiseApi.IPromise<ServerResponseClaimFriendPrize> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.CLAIM_FRIEND_PRIZE)) {
				promise.ReportFail(new Exception(string.Format("Could not claim friend prize e:{0}", response.ServerResponse == null ? null : response.ServerResponse.ErrorMessage)));
				return;
			}

			promise.Dispatch(response.ResponseData);
		}

		#endregion

		#region Invite all friends

	    private void InternalProcessInviteAllFriendsResponse(Response<ServerResponseInviteAllFriends> response, StrangePromiseApi.IPromise<ServerResponseInviteAllFriends> promise) {
		    if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.INVITE_ALL_FRIENDS)) {
			    return;
		    }

		    promise.Dispatch(response.ResponseData);
	    }
	    
		#endregion
		#region Quick Recovery
		/// <summary>
		/// rejectOnLogicalErrors is false, so only communication failures reject and callers must
		/// inspect the reply's result.
		/// </summary>
		public IPromise<ServerResponseStartQuickRecovery> RequestStartQuickRecoveryQuest(
			short buildingIndexToUpgrade) {
			
			ServerRequestStartQuickRecovery req = GenerateServerRequest<ServerRequestStartQuickRecovery>();
			req.BuildingIndexToUpgrade = buildingIndexToUpgrade;

			return PromiseSessionRequest<ServerRequestStartQuickRecovery, ServerResponseStartQuickRecovery>(
				req, ServerEndpointsConsts.START_QUICK_RECOVERY_QUEST, rejectOnLogicalErrors:false);
		}
		#endregion
		
		#region Themes
		/// <summary>
		/// Communication-only validation by default, so a logical unlock failure still resolves.
		/// </summary>
		public IPromise<ServerResponseUnlockTheme> RequestUnlockTheme(int themeId) {
			ServerRequestUnlockTheme request = GenerateServerRequest<ServerRequestUnlockTheme>();
			request.ThemeId = themeId;

			return PromiseSessionRequest<ServerRequestUnlockTheme, ServerResponseUnlockTheme>(
				request, ServerEndpointsConsts.UNLOCK_THEME);
		}
		
		/// <summary>
		/// Has no parameters beyond the session data that GenerateServerRequest stamps on the
		/// request.
		/// </summary>
		public IPromise<ServerResponseRefreshThemeSelection> RequestRefreshThemeSelection() {
			var request = GenerateServerRequest<ServerRequestRefreshThemeSelection>();

			return PromiseSessionRequest<ServerRequestRefreshThemeSelection, ServerResponseRefreshThemeSelection>(
				request, ServerEndpointsConsts.REFRESH_THEME_SELECTION);
		}
		#endregion

		/// <summary>
		/// Buy, place and remove landmark all resolve on logical errors and reject only on
		/// communication failures.
		/// </summary>
		public IPromise<ServerResponseBuyLandmark> BuyLandmark(int landmarkId) {
			ServerRequestBuyLandmark req = GenerateServerRequest<ServerRequestBuyLandmark>();
			req.LandmarkId = landmarkId;

			return PromiseSessionRequest<ServerRequestBuyLandmark, ServerResponseBuyLandmark>(
				req, ServerEndpointsConsts.BUY_LANDMARK, rejectOnLogicalErrors:false);
		}
		
		public IPromise<ServerResponsePlaceLandmark> PlaceLandmark(int landmarkId, byte buildingIndex) {
			ServerRequestPlaceLandmark req = GenerateServerRequest<ServerRequestPlaceLandmark>();
			req.LandmarkId = landmarkId;
			req.BuildingIndex = buildingIndex;
			
			return PromiseSessionRequest<ServerRequestPlaceLandmark, ServerResponsePlaceLandmark>(
				req, ServerEndpointsConsts.PLACE_LANDMARK, rejectOnLogicalErrors:false);
		}
		
		public IPromise<ServerResponseRemoveLandmark> RemoveLandmark(int landmarkId, byte buildingIndex) {
			ServerRequestRemoveLandmark req = GenerateServerRequest<ServerRequestRemoveLandmark>();
			req.LandmarkId = landmarkId;
			req.BuildingIndex = buildingIndex;

			return PromiseSessionRequest<ServerRequestRemoveLandmark, ServerResponseRemoveLandmark>(
				req, ServerEndpointsConsts.REMOVE_LANDMARK);
		}

		/// <summary>
		/// The resources to collect may be null, in which case no client-side amount is attached.
		/// </summary>
		public IPromise<ServerResponseCollectLandmarkReward> CollectLandmarkReward(int landmarkId, BKResource? collectedLandmarkResources) {
			ServerRequestCollectLandmarkReward req = GenerateServerRequest<ServerRequestCollectLandmarkReward>();
			req.LandmarkIdToCollectFrom = landmarkId;
			req.ResourcesToCollect = collectedLandmarkResources;

			return PromiseSessionRequest<ServerRequestCollectLandmarkReward, ServerResponseCollectLandmarkReward>(
				req, ServerEndpointsConsts.COLLECT_LANDMARK_REWARD);
		}

		/// <summary>
		/// The request type is BaseServerResourceRequest, so if a claim is pending, SendRequest
		/// overwrites ResourcesToCollect with it and resets the population counter. Validation is
		/// communication-only, so an UnsyncedData reply can reach the Then, where local resources
		/// are overwritten with the server's values.
		/// </summary>
		public IPromise<BaseServerPlayerResourceResponse> CollectBunniesResources(BKResource collectedBunniesResources, CollectBunniesResourcesType resourceType) {
			BaseServerResourceRequest req = GenerateServerRequest<BaseServerResourceRequest>();
			req.ResourcesToCollect = collectedBunniesResources;
			req.CollectBunniesResourcesType = resourceType;

			var promise = PromiseSessionRequest<BaseServerResourceRequest, BaseServerPlayerResourceResponse>(
				req, ServerEndpointsConsts.COLLECT_BUNNIES_RESOURCES);

			return promise.Then(response => {
				if (response.Result == ServerResponseStatusType.UnsyncedData) {
					ResourcesModel.SetPlayerResources(response.CurrentResources);
				}
			});
		}
		
		/// <summary>
		/// The buy token identifies which perk offer is chosen; logical errors resolve rather than
		/// reject.
		/// </summary>
		public IPromise<ServerResponseSelectUpgradePerk> SelectUpgradePerk(string buyToken) {
			ServerRequestSelectUpgradePerk req = GenerateServerRequest<ServerRequestSelectUpgradePerk>();
			req.BuyToken = buyToken;

			return PromiseSessionRequest<ServerRequestSelectUpgradePerk, ServerResponseSelectUpgradePerk>(
				req, ServerEndpointsConsts.SELECT_PERK, rejectOnLogicalErrors:false);
		}
		
		/// <summary>
		/// The client's expected price is sent with the request.
		/// </summary>
		public IPromise<ServerResponseBuyPoliceRefreshOffer> BuyPoliceRefreshOffer(int refreshPoliceOfferPrice) {
			ServerRequestBuyPoliceRefreshOffer req = GenerateServerRequest<ServerRequestBuyPoliceRefreshOffer>();
			req.ExpectedPrice = refreshPoliceOfferPrice;

			return PromiseSessionRequest<ServerRequestBuyPoliceRefreshOffer, ServerResponseBuyPoliceRefreshOffer>(
				req, ServerEndpointsConsts.BUY_POLICE_REFRESH_OFFER);
		}

		/// <summary>
		/// Reports failure with a null exception on failed validation; the reply data is dispatched
		/// otherwise.
		/// </summary>
		private void InternalProcessUpdateSettings(Response<ServerResponseUpdateSettings> response,
			StrangePromiseImpl.Promise<ServerResponseUpdateSettings> promise) {

			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.UPDATE_SETTINGS)) {
				promise.ReportFail(null);
				return;
			}
			
			promise.Dispatch(response.ResponseData);
		}

		#region Quests

		/// <summary>
		/// Reports failure with a null exception; listeners get no server message.
		/// </summary>
		private void InternalProcessCollectJailFine(Response<ServerResponseCollectJailFine> response, StrangePromiseImpl.Promise<ServerResponseCollectJailFine> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.COLLECT_JAIL_FINE)) {
					promise.ReportFail(null);
					return;
			}
			
			promise.Dispatch(response.ResponseData);	
		}
		
		/// <summary>
		/// Same pattern for the steal reply: failure is reported with a null exception, success
		/// dispatches the reply data.
		/// </summary>
		private void InternalProcessStealResponse(Response<ServerResponseSteal> response, StrangePromiseApi.IPromise<ServerResponseSteal> promise) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.CARROT_KING_MINIGAME)) {
				promise.ReportFail(null);
				return;
			}

			promise.Dispatch(response.ResponseData);
		}

		#endregion

		#region PiggyBank Response

		/// <summary>
		/// The original request is dispatched along with the reply, so listeners know the percent
		/// that was sent.
		/// </summary>
		void ResponsePiggyBankMiniGameResult(ServerRequestPiggyBankMiniGame serverRequestPiggyBankMiniGame, Response<ServerResponsePiggyBankMiniGame> response) {
			if (!ResponseHandlingService.ValidateResponse(response, ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT)) {
				return;
			}

			ResponsePiggyBankMiniGameResultSignal.Dispatch(serverRequestPiggyBankMiniGame, response.ResponseData);
		}

		#endregion
		#region AvatarChange

		/// <summary>
		/// Each appearance part is optional and left null when unchanged; the board theme id is
		/// sent as the request's SkinId. allowUsingPremium tells the server whether premium
		/// currency may be spent.
		/// </summary>
		public IPromise<ServerResponseChangeAppearance> RequestChangeAppearance(
			int? avatarId, byte? avatarType, int? boardThemeId, int? diceId,
			bool allowUsingPremium) {

			ServerRequestChangeAppearance req = GenerateServerRequest<ServerRequestChangeAppearance>();
			req.AvatarId = avatarId;
			req.AvatarType = avatarType;
			req.SkinId = boardThemeId;
			req.DiceId = diceId;
			req.AllowUsingPremium = allowUsingPremium;

			return PromiseSessionRequest<ServerRequestChangeAppearance, ServerResponseChangeAppearance>(
				req, ServerEndpointsConsts.CHANGE_APPEARANCE);
		}

		#endregion

		/// <summary>
		/// Core send path. When offline it shows the no-connection notice and returns: nothing is
		/// sent, the counter is untouched and no callback ever runs. Otherwise it attaches pending
		/// claims, sends, and counts the request. The wrapped callback runs the per-request
		/// handler, then ResponseReceived, then pool reconciliation.
		/// </summary>
		private void SendRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<TRequest, Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters) where TRequest : class where TResponse : BaseServerResponse
		{
			if (!ConnectivityService.IsInternetReachable) {
				ConnectivityService.ShowNoConnection(false);
				return;
			}

			// The claim is snapshotted before it is reset, so the same amount can be passed with
			// the reply when the collectible pool is updated.
			BKResource resourceClaim = PopulationService.ResourcesClaimed;
			HandleRequestPopulationClaimedResources(request, resourceClaim);
			
			Action<Response<TResponse>> responseCallback
				= ((Response<TResponse> response)
					=> 
				{
					// Decrements before any handler runs, so HasRequestsInQueue drops even if a
					// later handler throws.
					_requestsCounter--;
					// Copies the raw reply text onto the parsed data so consumers can read the
					// original JSON; skipped when either part is missing.
					if (response != null && response.ResponseData != null && response.ServerResponse != null) {
						response.ResponseData.RawJson = response.ServerResponse.ResponseData;
					}
					// A null response only decrements the counter: no per-request callback, event
					// or pool update runs.
					if (response != null) {
						callback.SafeInvoke(request, response);

						ResponseReceived.SafeInvoke(response.ResponseData);
						HandleResponsePopulationClaimedResources(response.ResponseData, resourceClaim);
					}
						
				});
					
			ServerCommunicator.SendRequest(endPoint, request, responseCallback, requestParameters, urlParameters);
			_requestsCounter++;
		}

		/// <summary>
		/// Only resource requests take part. A non-zero claim is attached, the population counter
		/// is reset and the sync coroutine is stopped, so the claim is sent once. A zero claim
		/// leaves any ResourcesToCollect the caller set unchanged.
		/// </summary>
		private void HandleRequestPopulationClaimedResources<TRequest>(TRequest request, BKResource resourceClaim) where TRequest : class {
			BaseServerResourceRequest baseServerResourceRequest = request as BaseServerResourceRequest;
			
			if (baseServerResourceRequest != null) {
				if (!resourceClaim.IsZero) {
					baseServerResourceRequest.ResourcesToCollect = resourceClaim;
					PopulationService.ResetResourcesClaimed();
					StopResourceClaimedSyncCoroutine();
				}
			}
		}
		
		/// <summary>
		/// Runs without checking validation. Any reply of the player-resource type that carries a
		/// pool value marks the claim as acknowledged and sets the pool, using the amount
		/// snapshotted when the request was sent.
		/// </summary>
		private void HandleResponsePopulationClaimedResources<TResponse>(TResponse response, BKResource claimedResources) where TResponse : BaseServerResponse {
			BaseServerPlayerResourceResponse serverResponse = response as BaseServerPlayerResourceResponse;
			
			if (serverResponse != null) {
				if (serverResponse.ClimablePoolResources.HasValue) {
					PopulationService.NotifyResourcesClaimedSuccesfully();
					PopulationService.SetCollectiblePool(serverResponse.ClimablePoolResources.Value, claimedResources);
				}
			}
		}

	    /// <summary>
	    /// Stamps the current oplog metadata onto the request just before it goes through
	    /// SendRequest; login is the one request here that skips this step.
	    /// </summary>
	    private void SendSessionRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<TRequest, Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters) 
			    where TRequest : BaseServerRequest where TResponse : BaseServerResponse {
		request.LastReceivedOpLog = _nextRequestRemotePlayerOplogMetadata;

		SendRequest(endPoint, request, callback, requestParameters, urlParameters);
	    }
		
	    /// <summary>
	    /// Dispatches only when the reply exists and reports full-state updates. A null reply, for
	    /// example after a cast from an unrelated response type, is ignored.
	    /// </summary>
	    private void FullStateUpdate(FullStateServerResponse response) {
		    if (response == null || !response.HasFullStateUpdates()) {
			    return;
		    }
		    
		    FullStateUpdateSignal.Dispatch(response);
	    }

		/// <summary>
		/// Base for every session request: it sets identity and deployment platform, then fills
		/// hashes. Fields the caller sets after this method returns are assigned after hashing.
		/// </summary>
		protected T GenerateServerRequest<T>()
			where T : BaseServerRequest, new() {
			T request = new T {
				Id = _userId,
				SessionToken = _sessionToken,
				Platform = MideRel.Utils.TargetPlatformHelper.CurrentDeploymentPlatform.ToServerPlatformType()
			};

            MockRequestHasher.FillHashes(request);

			return request;
		}

		/// <summary>
		/// A reply without a transaction id is turned into a rejection, because an exception thrown
		/// inside an RSG Then rejects the returned promise. Callers can therefore rely on a
		/// non-empty id on success.
		/// </summary>
		public IPromise<ServerResponseStartTransaction> RequestStartIAPTransaction(string jellyPackageID) {
			ServerRequestStartTransaction req = GenerateServerRequest<ServerRequestStartTransaction>();
			req.InAppItemToPurchase = jellyPackageID;

			return PromiseSessionRequest<ServerRequestStartTransaction, ServerResponseStartTransaction>(
				req, ServerEndpointsConsts.IAP_START_TRANSACTION)
				.Then(startTransactionResponse => {
					if (string.IsNullOrEmpty(startTransactionResponse.TransactionId)) {
						throw new System.MissingFieldException("Start IAP transaction response missing transaction ID");
					}
					return startTransactionResponse;
				});
		}

		/// <summary>
		/// Sends receipt data, signature and the transaction id from the start step for server-side
		/// validation.
		/// </summary>
		public IPromise<ServerResponseValidate> RequestValidateIAPTransaction(string receiptData, string transactionId, string receiptSignature) {
			ServerRequestValidate req = GenerateServerRequest<ServerRequestValidate>();
			req.ReceiptSignature = receiptSignature;
			req.ReceiptData = receiptData;
			req.TransactionId = transactionId;

			return PromiseSessionRequest<ServerRequestValidate, ServerResponseValidate>(
				req, ServerEndpointsConsts.IAP_VALIDATE);
		}

		/// <summary>
		/// Communication-only validation: a logical error resolves with the reply.
		/// </summary>
		public IPromise<ServerResponseCancelTransaction> RequestCancelIAPTransaction(string transactionId) {
			ServerRequestCancelTransaction req = GenerateServerRequest<ServerRequestCancelTransaction>();
			req.TransactionId = transactionId;

			return PromiseSessionRequest<ServerRequestCancelTransaction, ServerResponseCancelTransaction>(
				req, ServerEndpointsConsts.IAP_CANCEL_TRANSACTION);
		}
		
		/// <summary>
		/// Wraps a session request in an RSG promise whose resolver runs immediately, so the
		/// request is sent during construction. Full state is applied before validation.
		/// rejectOnLogicalErrors picks full or communication-only validation, and recovery is
		/// always FullStateOrReconnect. When offline the request is never sent and the promise
		/// stays pending.
		/// </summary>
		private IPromise<TRes> PromiseSessionRequest<TReq, TRes>(TReq request, string endpoint, bool rejectOnLogicalErrors = false)
			where TReq : BaseServerRequest
			where TRes : BaseServerResponse {

			return new Promise<TRes>((resolve, reject) => {
				this.SendSessionRequest<TReq, TRes>(endpoint, request, (req, res) => {
					// The as cast yields null for replies that are not full-state responses, and
					// FullStateUpdate skips those.
					this.FullStateUpdate(res.ResponseData as FullStateServerResponse);

					var validationType = rejectOnLogicalErrors ?
						ResponseValidationType.All : ResponseValidationType.CommunicationOnly;

					if (!this.ResponseHandlingService.ValidateResponse(res, endpoint, validationType,
						FailedResponseRecoveryType.FullStateOrReconnect)) {

						// The error message is read null-safely, because a failure can arrive
						// without a server response.
						reject(new Exception("Response validation failed with error:" + (res.ServerResponse == null ? null : res.ServerResponse.ErrorMessage)));
						return;
					}
					resolve(res.ResponseData);
				});
			});
		}

		/// <summary>
		/// Pairs the endpoint-specific error code with the server message so callers can branch on
		/// the code; the message is null when there is no server response.
		/// </summary>
		private GameServerCommunicationException<T> GetGameServerException<T>(string endpoint,
			Response<T> response) where T : BaseServerResponse {
			int errorCode = ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);
			string serverErrorMessage = response == null || response.ServerResponse == null
				? null
				: response.ServerResponse.ErrorMessage;

			GameServerCommunicationException<T> exception
				= new GameServerCommunicationException<T>(serverErrorMessage, errorCode, response);
			
			return exception;
		}

        /// <summary>
        /// A debug avatar id from the admin model is attached once and cleared, like the debug dice
        /// result, and logical errors reject.
        /// </summary>
        public virtual IPromise<ServerResponseBuyGatcha> RequestBuyGatcha(string buyToken) {
            ServerRequestBuyGatcha req = GenerateServerRequest<ServerRequestBuyGatcha>();
            req.BuyToken = buyToken;

            if (AdminModel.NextAvatarId.HasValue) {
                req.DebugAvatarId = AdminModel.NextAvatarId.Value;
                AdminModel.NextAvatarId = null;
            }

            return PromiseSessionRequest<ServerRequestBuyGatcha, ServerResponseBuyGatcha>(
                      req, ServerEndpointsConsts.BUY_GATCHA, rejectOnLogicalErrors: true);
        }
        /// <summary>
        /// The positional true is rejectOnLogicalErrors, so a logical error rejects the promise.
        /// </summary>
        public IPromise<ServerResponseAddFriend> RequestAddFriend(string playerPublicId) {
			ServerRequestInvitePlayer request = GenerateServerRequest<ServerRequestInvitePlayer>();
			request.PlayerPublicIdToInvite = playerPublicId;

			return PromiseSessionRequest<ServerRequestInvitePlayer, ServerResponseAddFriend>(request,
				ServerEndpointsConsts.INVITE_PLAYER, true);
		}		

		/// <summary>
		/// Rejects on logical errors, like the other friend-management requests below.
		/// </summary>
		public IPromise<ServerResponseBlockPlayer> RequestBlockFriend(string playerPublicId) {
			ServerRequestBlockPlayer request = GenerateServerRequest<ServerRequestBlockPlayer>();
			request.PlayerPublicIdToBlock = playerPublicId;

			return PromiseSessionRequest<ServerRequestBlockPlayer, ServerResponseBlockPlayer>(request,
				ServerEndpointsConsts.BLOCK_PLAYER, true);
		}
		
		/// <summary>
		/// Uses the same endpoint as IgnoreFriendRequest but a different request type, an RSG
		/// promise from PromiseSessionRequest, and rejection on logical errors.
		/// </summary>
		public IPromise<ServerResponseIgnoreFriend> RequestIgnoreFriend(string playerPublicId) {
			ServerRequestIgnoreFriend request = GenerateServerRequest<ServerRequestIgnoreFriend>();
			request.PlayerPublicIdToIgnore = playerPublicId;

			return PromiseSessionRequest<ServerRequestIgnoreFriend, ServerResponseIgnoreFriend>(request,
				ServerEndpointsConsts.IGNORE_FRIEND_REQUEST, rejectOnLogicalErrors:true);
		}

		/// <summary>
		/// Sends only session data; rejects on logical errors.
		/// </summary>
		public IPromise<ServerResponseListFriends> RequestListFriends() {
			ServerRequestListFriends request = GenerateServerRequest<ServerRequestListFriends>();

			return PromiseSessionRequest<ServerRequestListFriends, ServerResponseListFriends>(request,
				ServerEndpointsConsts.LIST_FRIENDS, true);
		}
		
		public IPromise<ServerResponseListFriendshipInvites> RequestFriendshipInvites() {
			ServerRequestListFriendshipInvites request = GenerateServerRequest<ServerRequestListFriendshipInvites>();

			return PromiseSessionRequest<ServerRequestListFriendshipInvites, ServerResponseListFriendshipInvites>(request,
				ServerEndpointsConsts.LIST_FRIENDSHIP_INVITES, rejectOnLogicalErrors:true);
		}
		
		/// <summary>
		/// Looks a friend up by friend code and rejects on logical errors.
		/// </summary>
		public IPromise<ServerResponseSearchFriend> RequestSearchFriend(string friendCode) {
			ServerRequestSearchFriend request = GenerateServerRequest<ServerRequestSearchFriend>();
			request.FriendCode = friendCode;

			return PromiseSessionRequest<ServerRequestSearchFriend, ServerResponseSearchFriend>(request,
				ServerEndpointsConsts.SEARCH_FRIEND, rejectOnLogicalErrors:true);
		}

		public IPromise<ServerResponseCollectTournamentPrize> CollectTournamentPrize(string tournamentId) {
			ServerRequestCollectTournamentPrize request =
				GenerateServerRequest<ServerRequestCollectTournamentPrize>();
			request.TournamentId = tournamentId;
			
			return PromiseSessionRequest<ServerRequestCollectTournamentPrize, ServerResponseCollectTournamentPrize>(
				request, ServerEndpointsConsts.COLLECT_TOURNAMENT_PRIZE, rejectOnLogicalErrors:false);
		}
		
		/// <summary>
		/// Shares the endpoint with RequestLeaderboard but fixes the type to Tournament and returns
		/// a promise instead of dispatching ResponseLeaderboardSignal.
		/// </summary>
		public IPromise<ServerResponseTournamentLeaderboard> RequestTournamentLeaderboard(string tournamentId) {
			ServerRequestTournamentLeaderboard request = GenerateServerRequest<ServerRequestTournamentLeaderboard>();
			request.TournamentId = tournamentId;
			request.LeaderboardType = LeaderBoardType.Tournament;

			return PromiseSessionRequest<ServerRequestTournamentLeaderboard, ServerResponseTournamentLeaderboard>(
				request, ServerEndpointsConsts.LEADERBOARD, rejectOnLogicalErrors:false);
		}

		/// <summary>
		/// Selection and hit position are optional; which ones the server needs depends on the
		/// layout game type.
		/// </summary>
		public IPromise<ServerResponseLayoutGameOperation> RequestLayoutGameOperation(LayoutGameType type, int? selectionId, float? hitPosition) {
			ServerRequestLayoutGameOperation request = GenerateServerRequest<ServerRequestLayoutGameOperation>();
			request.SelectionIndex = selectionId;
			request.HitPosition = hitPosition;
			request.LayoutGameType = type;
			
			return PromiseSessionRequest<ServerRequestLayoutGameOperation, ServerResponseLayoutGameOperation>(
					request, ServerEndpointsConsts.LAYOUT_GAME_OPERATION, rejectOnLogicalErrors:false);
		}

		public IPromise<ServerResponseTournamentPrizes> RequestTournamentPrizes(string tournamentId) {
			ServerRequestTournamentPrizes request = GenerateServerRequest<ServerRequestTournamentPrizes>();
			request.TournamentId = tournamentId;
			
			return PromiseSessionRequest<ServerRequestTournamentPrizes, ServerResponseTournamentPrizes>(
				request, ServerEndpointsConsts.GET_TOURNAMENT_PRIZES, rejectOnLogicalErrors:false);
		}

	    /// <summary>
	    /// Asks the server for a full update and resolves with the base reply.
	    /// </summary>
	    public IPromise<BaseServerResponse> RequestFullUpdate() {
		    BaseServerRequest request = GenerateServerRequest<BaseServerRequest>();
		    return PromiseSessionRequest<BaseServerRequest, BaseServerResponse>(request, ServerEndpointsConsts.GET_FULL_UPDATE);
	    }

	    /// <summary>
	    /// Fire-and-forget: there is no callback, so nothing local reacts beyond the shared
	    /// handling in SendRequest.
	    /// </summary>
	    public void NotifyPlayerAsOffline() {
		    BaseServerRequest request = GenerateServerRequest<BaseServerRequest>();
		    SendSessionRequest<BaseServerRequest, BaseServerResponse>(ServerEndpointsConsts.MARK_PLAYER_OFFLINE, request); 
	    }

	    /// <summary>
	    /// Uses default communication-only validation, so a logical failure to start resolves with
	    /// the reply.
	    /// </summary>
	    public IPromise<ServerResponseStartParty> StartParty() {
		    ServerRequestStartParty request = GenerateServerRequest<ServerRequestStartParty>();
		    
		    return PromiseSessionRequest<ServerRequestStartParty, ServerResponseStartParty>(
			    request, ServerEndpointsConsts.STARY_PARTY);
	    }
	}
}
