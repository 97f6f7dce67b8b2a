/*
 * Coordinates Facebook initialization, login, logout and friend data by chaining processor
 * promises. Login initializes the SDK if needed, then runs either an access-token login, when the
 * SDK already holds a live session, or a permissions login. On success it fetches the full user
 * data, copies the playing friends into PlayingFriends and saves the scoped id and token. Failures
 * funnel into FailLogin, which can resolve the login from that saved pair after enough consecutive
 * failures, as set by a feature flag. All callers share one login promise until it resolves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BoardKings.External.Facebook.Data;
using BoardKings.External.Facebook.Processors;
using BoardKings.External.Facebook.Processors.Initialize;
using BoardKings.External.Facebook.Processors.Login;
using BoardKings.External.Facebook.Processors.Logout;
using BoardKings.External.Facebook.Processors.UserData;
using BoardKings.Game.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.AdminPanel;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using Facebook.Unity;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using MideRel.SaveManger;
using strange.extensions.injector.api;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.External.Facebook
{
	public class BKFacebookService : IBKFacebookService
	{
		private const string LOG_PREFIX = "BKFacebook";

		/// <summary>
		/// Storage key for the saved id and token: ApproveLogin writes it, Logout blanks it and
		/// FailLogin reads it back.
		/// </summary>
		private const string CACHED_ACCESS_TOKEN_KEY = "CachedAccessToken";

		private const string PROFILE_PICTURE_URL_TEMPLATE = "https://graph.facebook.com/v2.12/{0}/picture";

		private const int SINGLE_PROFILE_PIC_LOAD_TIMEOUT = 5;

		private const string INVITE_REQUEST_MESSAGE = "Come play Board Kings!";

		private const string INVITE_REQUEST_TITLE = "Come play Board Kings!";

		private const string INVITE_REQUEST_DATA = "invite";

		private const string ERROR_USER_IS_NOT_LOGGED_IN = "User is not logged in";

		private const string ERROR_SENDING_INVITE = "Failed to send invite";

		private const string ERROR_SENDING_INVITE_WITH_REASON = "Failed to send invite, reason: {0} , error message: {1}";

		private const string INVITE_SUCCESSS = "Succeeded to send invite";

		/// <summary>
		/// Static, so the count of consecutive failed logins is shared by all instances;
		/// ApproveLogin and a cache fallback reset it to 0.
		/// </summary>
		private static int _failCount;

		private IJellyLogger _logger;

		/// <summary>
		/// Non-null only while a login is in flight; Login hands this same promise to every caller
		/// in that window, and ClearLogin nulls it once it settles.
		/// </summary>
		private IPromise _loginPromise;

		[Inject]
		public IFacebookManager FacebookManager
		{
			get;
			private set;
		}

		[Inject]
		public IConfigurationManager ConfigurationManager
		{
			get;
			private set;
		}

		[Inject]
		public IBKLoggingService BKLoggingService
		{
			get;
			set;
		}

		[Inject]
		public IConnectivityService ConnectivityService
		{
			get;
			private set;
		}

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel
		{
			get;
			private set;
		}

		[Inject]
		public IFacebookOverrideModel FacebookOverrideModel
		{
			get;
			private set;
		}

		/// <summary>
		/// Picks the processor GetLoginProcessor reads a fail reason from, and tells OnLoginFailed
		/// that the permissions fallback has already been tried.
		/// </summary>
		private bool _isPermissionsLogin;

		/// <summary>
		/// Set when FacebookOverrideModel forced the failure, so FailLogin takes the reason from
		/// that exception instead of from a processor.
		/// </summary>
		private bool _isOverridenLogin;

		public bool IsInitialized
		{
			get
			{
				return FacebookManager.IsInitialized;
			}
		}

		/// <summary>
		/// Also true when the login was resolved from saved data, even though the SDK has no
		/// session.
		/// </summary>
		public bool IsLoggedIn
		{
			get
			{
				return FacebookManager.IsLoggedIn || _usingCachedData;
			}
		}

		public bool IsLoggedInUsingCachedData
		{
			get
			{
				return _usingCachedData;
			}
		}

		public bool IsRequestInvitableFriendsPermission { get; set; }

		public bool FacebookLocationEnabled
		{
			get
			{
				BKFacebookConfiguration configuration = ConfigurationManager.GetConfiguration<BKFacebookConfiguration>();
				return configuration.FacebookLocationPermission;
			}
		}

		/// <summary>
		/// Null until PostConstruction has run; afterwards, whatever the last full-user-data fetch
		/// produced.
		/// </summary>
		public FacebookFullUserData UserData
		{
			get
			{
				if (_retrieveFullUserDataProcessor != null)
				{
					return _retrieveFullUserDataProcessor.LastFullUserData;
				}
				return null;
			}
		}

		public FacebookUserCachedData CachedUserData { get; private set; }

		public string CurrentAccessToken
		{
			get
			{
				AccessToken currentAccessToken = AccessToken.CurrentAccessToken;
				if (currentAccessToken == null)
				{
					return null;
				}
				return currentAccessToken.TokenString;
			}
		}

		/// <summary>
		/// Read-only view over _playingFriends, so friends added by CachePlayers show through
		/// without reassigning it.
		/// </summary>
		public ReadOnlyCollection<BasePlayer> PlayingFriends { get; private set; }

		private IFailableFacebookProcessor _initializeFacebookProcessor;

		private ILoginProcessor _accessTokenLoginProcessor;

		private ILoginProcessor _permissionsLoginProcessor;

		private IGetFullUserDataProcessor _retrieveFullUserDataProcessor;

		private IFailableFacebookProcessor _logoutFacebookProcessor;

		private readonly List<BasePlayer> _playingFriends = new List<BasePlayer>();

		private bool _usingCachedData;

		/// <summary>
		/// Runs after the injected properties are set, because the logger and every processor are
		/// built from them.
		/// </summary>
		[PostConstruct]
		public void PostConstruction()
		{
			_logger = BKLoggingService.GetLogger(LOG_PREFIX);
			PlayingFriends = new ReadOnlyCollection<BasePlayer>(_playingFriends);
			_initializeFacebookProcessor = new DefaultInitializeProcessor(FacebookManager, ConfigurationManager);
			_accessTokenLoginProcessor = new AccessTokenLoginProcessor(FacebookManager);
			_permissionsLoginProcessor = new PermissionsLoginProcessor(FacebookManager);
			_retrieveFullUserDataProcessor = new DefaultGetFullUserDataProcessor(FacebookManager, this);
			_logoutFacebookProcessor = new DefaultLogoutProcessor(FacebookManager);
		}

		public IPromise<Sprite> LoadProfilePictureByFacebookId(string facebookId)
		{
			string pictureUrl = string.Format(PROFILE_PICTURE_URL_TEMPLATE, facebookId);
			return UrlImageUtil.LoadPictureByImageUrl(pictureUrl, SINGLE_PROFILE_PIC_LOAD_TIMEOUT);
		}

		public void SetIsUsingCachedData(bool usingCachedData)
		{
			_usingCachedData = usingCachedData;
		}

		/// <summary>
		/// Reuses the running initialization promise instead of starting a second one; if
		/// initialization settles synchronously, the returned promise is already resolved.
		/// </summary>
		public IPromise Initialize()
		{
			if (_initializeFacebookProcessor.IsProcessing)
			{
				return _initializeFacebookProcessor.CurrentProcess;
			}
			_initializeFacebookProcessor.Process();
			return _initializeFacebookProcessor.CurrentProcess;
		}

		public IPromise Login()
		{
			_usingCachedData = false;
			if (_loginPromise != null)
			{
				return _loginPromise;
			}
			_loginPromise = new Promise();
			// The local copy is returned because InternalLogin can reach FailLogin or ApproveLogin
			// synchronously, and ClearLogin then nulls the field before this method returns.
			IPromise loginPromise = _loginPromise;
			if (!IsInitialized)
			{
				// An initialization failure goes straight to FailLogin and skips InternalLogin.
				Initialize().Then(InternalLogin).Fail(FailLogin);
				return loginPromise;
			}
			InternalLogin();
			return loginPromise;
		}

		public IPromise Logout()
		{
			// Blanking the saved data first makes it IsEmpty, so a later FailLogin cannot fall
			// back to the logged-out account.
			LanviTor.SaveObject(CACHED_ACCESS_TOKEN_KEY, FacebookUserCachedData.Empty, true);
			if (_logoutFacebookProcessor.IsProcessing)
			{
				return _logoutFacebookProcessor.CurrentProcess;
			}
			_logoutFacebookProcessor.Process();
			return _logoutFacebookProcessor.CurrentProcess;
		}

		public bool IsFacebookFriend(BasePlayer player)
		{
			if (player == null)
			{
				return false;
			}
			// Matches on FacebookId, which CachePlayers fills from each friend's scoped id.
			return PlayingFriends.Any((BasePlayer playingFriend) => playingFriend.FacebookId.Equals(player.FacebookId));
		}

		private void InternalLogin()
		{
			// With no connection, the no-connection prompt is shown and the login fails.
			if (!ConnectivityService.IsInternetReachable)
			{
				ConnectivityService.ShowNoConnection(true, null);
				FailLogin(new Exception("No internet connection"));
				return;
			}
			IPromise iPromise = null;
			FacebookSdkCallFailException facebookLoginException = FacebookOverrideModel.FacebookLoginException;
			// A forced exception skips the SDK entirely and fails with that exception's reason.
			if (facebookLoginException != null)
			{
				_isOverridenLogin = true;
				JalsaVio.Log("Overriding Facebook login process with exception: " + facebookLoginException.FacebookSdkCallFailReason, LogLevelType.Warn);
				OnOverridenLoginFailed(facebookLoginException);
				return;
			}
			_isOverridenLogin = false;
			// Initialized, logged in and holding a token counts as a live session, which goes
			// through the access-token login; anything else goes through the permissions login.
			bool hasLiveSession = FacebookManager.IsInitialized && FacebookManager.IsLoggedIn && AccessToken.CurrentAccessToken != null;
			iPromise = ((!hasLiveSession) ? StartPermissionsLogin() : StartAccessTokenLogin());
			iPromise.Then(OnLoginSuccess).Fail(OnLoginFailed);
		}

		private void OnLoginSuccess()
		{
			// The login counts as done only after the full user data arrives: friends are cached,
			// then ApproveLogin saves and dispatches, and any failure in that chain goes to
			// FailLogin.
			_retrieveFullUserDataProcessor.Process();
			_retrieveFullUserDataProcessor.CurrentProcess.Then(CachePlayers).Then(ApproveLogin).Fail(FailLogin);
		}

		private void CachePlayers()
		{
			if (UserData != null && UserData.PlayingFriends != null && !UserData.PlayingFriends.Friends.IsNullOrEmpty())
			{
				foreach (FacebookFriend item in UserData.PlayingFriends.Friends)
				{
					_playingFriends.Add(new BasePlayer
					{
						FacebookId = item.ScopedId,
						Name = ProfileUtils.GetProfileName(item.Name)
					});
				}
			}
		}

		/// <summary>
		/// A denied critical permission revokes and logs out before failing; a failed permissions
		/// login fails at once; a failed access-token login logs out and retries as a permissions
		/// login, whose failure returns here with _isPermissionsLogin set, so each attempt retries
		/// at most once.
		/// </summary>
		private void OnLoginFailed(Exception exception)
		{
			ILoginProcessor loginProcessor = GetLoginProcessor();
			if (loginProcessor.LastFailReason == FacebookSdkCallFailReason.CriticalPermissionNotGranted)
			{
				FacebookManager.RevokeLogin(delegate
				{
					Logout().Finally(delegate
					{
						FailLogin(exception);
					});
				});
			}
			else if (_isPermissionsLogin)
			{
				FailLogin(exception);
			}
			else
			{
				Logout().Finally(delegate
				{
					StartPermissionsLogin().Then(OnLoginSuccess).Fail(OnLoginFailed);
				});
			}
		}

		private void OnOverridenLoginFailed(FacebookSdkCallFailException exception)
		{
			if (exception.FacebookSdkCallFailReason == FacebookSdkCallFailReason.CriticalPermissionNotGranted)
			{
				FacebookManager.RevokeLogin(delegate
				{
					Logout().Finally(delegate
					{
						FailLogin(exception);
					});
				});
			}
			else
			{
				FailLogin(exception);
			}
		}

		/// <summary>
		/// The flag is set before Process so that a synchronous failure already finds the right
		/// processor through GetLoginProcessor.
		/// </summary>
		private IPromise StartPermissionsLogin()
		{
			_isPermissionsLogin = true;
			_permissionsLoginProcessor.Process();
			return _permissionsLoginProcessor.CurrentProcess;
		}

		private IPromise StartAccessTokenLogin()
		{
			_isPermissionsLogin = false;
			_accessTokenLoginProcessor.Process();
			return _accessTokenLoginProcessor.CurrentProcess;
		}

		/// <summary>
		/// Saves the scoped id and current token for a later fallback, resolves the shared promise,
		/// then resets the failure count.
		/// </summary>
		private void ApproveLogin()
		{
			FacebookUserCachedData data = new FacebookUserCachedData
			{
				FacebookId = UserData.ScopedId,
				AccessToken = CurrentAccessToken
			};
			LanviTor.SaveObject(CACHED_ACCESS_TOKEN_KEY, data, true);
			_loginPromise.Dispatch();
			ClearLogin();
			_failCount = 0;
		}

		private void FailLogin(Exception exception)
		{
			bool usedCachedData = false;
			// Uses the override exception's reason when an override forced this failure, else the
			// reason of the current attempt's processor.
			FacebookSdkCallFailReason facebookSdkCallFailReason = ((!_isOverridenLogin || !(exception is FacebookSdkCallFailException)) ? GetLoginProcessor().LastFailReason : ((FacebookSdkCallFailException)exception).FacebookSdkCallFailReason);
			// Example: with the flag at 2, the first two failures report a fail and raise
			// _failCount to 1, then 2. The third loads the saved data and, if it is not IsEmpty,
			// resolves the login with _usingCachedData set. A flag of 0 falls back on the first
			// failure, and a negative flag or a cancelled login never does.
			if (facebookSdkCallFailReason != FacebookSdkCallFailReason.LoginCanceled && FeatureFlagsModel.FacebookLoginRetriesBeforeUsingCached > -1 && _failCount >= FeatureFlagsModel.FacebookLoginRetriesBeforeUsingCached)
			{
				CachedUserData = LanviTor.Load(CACHED_ACCESS_TOKEN_KEY, (FacebookUserCachedData)null);
				if (CachedUserData != null && !CachedUserData.IsEmpty)
				{
					_failCount = 0;
					_usingCachedData = true;
					usedCachedData = true;
					FacebookOverrideModel.Reset();
					_loginPromise.Dispatch();
				}
			}
			if (!usedCachedData)
			{
				_failCount++;
				// On this path callers receive a FacebookSdkCallFailException carrying the chosen
				// reason, not the original exception.
				_loginPromise.ReportFail(new FacebookSdkCallFailException(facebookSdkCallFailReason));
			}
			ClearLogin();
		}

		private ILoginProcessor GetLoginProcessor()
		{
			return _isPermissionsLogin ? _permissionsLoginProcessor : _accessTokenLoginProcessor;
		}

		/// <summary>
		/// Resets per-attempt state so the next Login creates a new promise; _isOverridenLogin is
		/// left for InternalLogin to set.
		/// </summary>
		private void ClearLogin()
		{
			_loginPromise = null;
			_isPermissionsLogin = false;
		}
	}
}
