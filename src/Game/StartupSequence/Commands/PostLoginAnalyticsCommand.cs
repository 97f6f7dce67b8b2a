/*
 * Builds one people-profile update at the end of login and sends it to analytics. InternalExecute
 * first reports a preloading event. It then fills a single BKAnalyticsComplexPeopleUpdateEvent
 * through the Register helpers, each reading injected models or Unity device and system info. The
 * friend count is added last: at once when the friends service is initialized, otherwise inside a
 * callback on its DataInitialized promise, so the send can happen after InternalExecute has
 * returned. SendPeopleUpdate then may begin silent travel and dispatches the Facebook-connected
 * signal when the login context shows a received reward.
 */
using System;
using System.Linq;
using BK;
using BK.FriendConnector;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Analytics.Signals;
using BoardKings.Board;
using BoardKings.External.Facebook;
using BoardKings.GameSettings;
using BoardKings.Inventory;
using BoardKings.Scripts.Utils;
using MideRel.Configuration;
using MideRel.Configuration.BuiltIn;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Json;
using MideRel.SocialGameServices;
using RSG;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class PostLoginAnalyticsCommand : BaseStartupCommand
	{
		/// <summary>
		/// These values are written to the ConnectionType person property, and
		/// GetConnectionTypeString picks which one.
		/// </summary>
		private const string CONNECTION_TYPE_FACEBOOK = "FB";
		private const string CONNECTION_TYPE_GOOGLE_PLAY_GAMES = "GooglePlay";
		private const string CONNECTION_TYPE_APPLE_GAME_CENTER = "GameCenter";
		private const string CONNECTION_TYPE_LOCAL_DEVICE = "Local";


		[Inject]
		public IGameSettingsModel GameSettingsModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; set; }

		[Inject]
		public ISocialGameServicesManager SocialGameServicesManager { get; private set; }

		[Inject]
		public IFriendsManagementService FriendsManagementService { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		[Inject]
		public ReportAnalyticsFacebookConnectedSignal ReportAnalyticsFacebookConnectedSignal { get; private set; }

		/// <summary>
		/// The preloading event is reported even when forceFail is set; in that case Retain is
		/// called and no people update is built or sent.
		/// </summary>
		protected override void InternalExecute(bool forceFail)
		{
			ReportStartToAnalytics();

			if (forceFail)
			{
				Retain();
				return;
			}

			BoardKings.Analytics.Events.BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent = new BoardKings.Analytics.Events.BKAnalyticsComplexPeopleUpdateEvent();

			RegisterDeviceDataToEvent(personUpdateEvent);

			// This uses the add action, so each login adds 1 to the stored session total instead
			// of overwriting it.
			personUpdateEvent.RegisterPersonData(
				PersonProperty.TotalSessions,
				1,
				MixPanelPeopleActionType.add
				);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.SystemLanguage,
				Application.systemLanguage.ToString(),
				MixPanelPeopleActionType.set
				);

			RegisterAuthenticationDataToEvent(personUpdateEvent);

			RegisterFacebookDataToEvent(personUpdateEvent);

			RegisterVersionDataToEvent(personUpdateEvent);

			RegisterNotificationSettingsDataToEvent(personUpdateEvent);

			RegisterInventoryDataToEvent(personUpdateEvent);

			// Every other property is registered before this branch, so both paths send the same
			// data plus the friend count.
			if (FriendsManagementService.IsInitialized)
			{
				RegisterFriendConnectorDataToEvent(personUpdateEvent);

				SendPeopleUpdate(personUpdateEvent);
			}
			else
			{
				SendPeopleUpdateAfterFriendInitialization(personUpdateEvent);
			}
		}

		private void ReportStartToAnalytics()
		{
			BKAnalyticsEventPostLoginAnalytics preloadingAnalyticsEvent = new BKAnalyticsEventPostLoginAnalytics();
			ReportPreloadingAnalyticsEvent(preloadingAnalyticsEvent);
		}

		private void RegisterNotificationSettingsDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			personUpdateEvent.RegisterPersonData(
				PersonProperty.NotificationsVisitorsEnabled,
				GameSettingsModel.VisitorNotificationsEnabled,
				MixPanelPeopleActionType.set
				);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.NotificationsGeneralEnabled,
				GameSettingsModel.ActiveSettings.GeneralNotificationsEnabled,
				MixPanelPeopleActionType.set
				);
		}

		private void RegisterAuthenticationDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			string connectionType = GetConnectionTypeString();

			personUpdateEvent.RegisterPersonData(
				PersonProperty.ConnectionType,
				connectionType,
				MixPanelPeopleActionType.set
				);

			// PreloadConnectedToFB uses set_once so it keeps the login state from the first
			// recorded session, while ConnectedToFB below is overwritten on every login.
			personUpdateEvent.RegisterPersonData(
				PersonProperty.PreloadConnectedToFB,
				BKFacebookService.IsLoggedIn.ToString(),
				MixPanelPeopleActionType.set_once
				);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.ConnectedToFB,
				BKFacebookService.IsLoggedIn.ToString(),
				MixPanelPeopleActionType.set
				);
		}

		private void RegisterVersionDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			BuildConfiguration buildConfiguration = ConfigurationManager.GetConfiguration<BuildConfiguration>();

			string bundleVersion = buildConfiguration.BundleVersion;

			// FirstVersion keeps the earliest bundle version through set_once, and LastVersion
			// follows the current one. PlayedVersions unions a one-element array so each played
			// version is added to the list.
			personUpdateEvent.RegisterPersonData(PersonProperty.FirstVersion, bundleVersion, MixPanelPeopleActionType.set_once);
			personUpdateEvent.RegisterPersonData(PersonProperty.LastVersion, bundleVersion, MixPanelPeopleActionType.set);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.PlayedVersions,
				new string[1] { bundleVersion },
				MixPanelPeopleActionType.union
				);
		}

		private void RegisterFacebookDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			// Profile fields are read only for a live login. A cached login still counts as FB in
			// GetConnectionTypeString but contributes no profile data here.
			if (BKFacebookService.IsLoggedIn == false || BKFacebookService.IsLoggedInUsingCachedData) return;

			string min = BKFacebookService.UserData.AgeRangeData.Min;
			string max = BKFacebookService.UserData.AgeRangeData.Max;

			// The country code stays null when Location or its LocationData is missing, and the
			// IsNullOrEmpty check below then skips it.
			string countryCode = null;
			if (BKFacebookService.UserData.Location != null && BKFacebookService.UserData.Location.LocationData != null)
			{
				countryCode = BKFacebookService.UserData.Location.LocationData.CountryCode;
			}

			int playingFriendsAmount = GetFriendsAmount(BKFacebookService.UserData.PlayingFriends);
			int invitableFriendsAmount = GetFriendsAmount(BKFacebookService.UserData.InvitableFriends);

			string gender = BKFacebookService.UserData.Gender;

			// Each optional field is registered only when present, so an absent gender, age bound
			// or country is simply not sent.
			if (!gender.IsNullOrEmpty())
			{
				personUpdateEvent.RegisterPersonData(PersonProperty.FB_Gender, gender, MixPanelPeopleActionType.set);
			}

			if (!min.IsNullOrEmpty())
			{
				personUpdateEvent.RegisterPersonData(PersonProperty.FB_MinAge, min, MixPanelPeopleActionType.set);
			}
			if (!max.IsNullOrEmpty())
			{
				personUpdateEvent.RegisterPersonData(PersonProperty.FB_MaxAge, max, MixPanelPeopleActionType.set);
			}

			if (!countryCode.IsNullOrEmpty())
			{
				personUpdateEvent.RegisterPersonData(PersonProperty.FB_Location, countryCode, MixPanelPeopleActionType.set);
			}

			// Both friend counts are always registered, falling back to 0 through
			// GetFriendsAmount.
			personUpdateEvent.RegisterPersonData(PersonProperty.BK_FB_FriendAmount, playingFriendsAmount, MixPanelPeopleActionType.set);
			personUpdateEvent.RegisterPersonData(PersonProperty.FB_FriendAmount, invitableFriendsAmount, MixPanelPeopleActionType.set);
		}

		private int GetFriendsAmount(FacebookFriendCollection friendCollection)
		{
			// A null collection and a null or empty Friends array both yield 0; otherwise the
			// array length is returned.
			if (friendCollection == null ||
				friendCollection.Friends.IsNullOrEmpty())
			{
				return 0;
			}

			return friendCollection.Friends.Length;
		}


		private void RegisterDeviceDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			// Union actions with one-element arrays add the current value to a stored list. For
			// example, logging in on a second device model adds that model alongside the first.
			personUpdateEvent.RegisterPersonData(
				PersonProperty.AndroidDevices,
				new string[1] { SystemInfo.deviceModel },
				MixPanelPeopleActionType.union
				);

			// The platform string is computed once and reused for the list, first and last
			// platform properties.
			string platform = Application.platform.ToString();
			personUpdateEvent.RegisterPersonData(
				PersonProperty.ApplicationPlatforms,
				new string[1] { platform },
				MixPanelPeopleActionType.union
				);

			personUpdateEvent.RegisterPersonData(PersonProperty.FirstApplicationPlatform, platform,
				MixPanelPeopleActionType.set_once);
			personUpdateEvent.RegisterPersonData(PersonProperty.LastApplicationPlatform, platform, MixPanelPeopleActionType.set);

			personUpdateEvent.RegisterPersonData(PersonProperty.FirstOperatingSystem, SystemInfo.operatingSystem,
				MixPanelPeopleActionType.set_once);
			personUpdateEvent.RegisterPersonData(PersonProperty.LastOperatingSystem, SystemInfo.operatingSystem,
				MixPanelPeopleActionType.set);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.OperatingSystems,
				new string[1] { SystemInfo.operatingSystem },
				MixPanelPeopleActionType.union
				);
		}

		private void RegisterInventoryDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			int[] unlockedAvatarIds = InventoryModel.InventoryData.UnlockedAvatarIds;

			personUpdateEvent.RegisterPersonData(
				PersonProperty.UniqueAvatarBalance,
				unlockedAvatarIds.Length,
				MixPanelPeopleActionType.set
				);

			// This sums TimesCollected over every unlocked avatar. For example, ids [3, 7]
			// collected 2 and 1 times give UniqueAvatarBalance 2 and AvatarBalance 3.
			int uniqueAvatars = 0;

			for (int i = 0; i < unlockedAvatarIds.Length; i++)
			{
				uniqueAvatars += InventoryModel.InventoryData.GetAvatarById(unlockedAvatarIds[i]).TimesCollected;
			}

			personUpdateEvent.RegisterPersonData(
				PersonProperty.UniqueAvatarBalance,
				unlockedAvatarIds.Length,
				MixPanelPeopleActionType.set
				);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.AvatarBalance,
				uniqueAvatars,
				MixPanelPeopleActionType.set
				);

			// ThemeID and DiceID carry names looked up from the selected ids, not the ids
			// themselves.
			personUpdateEvent.RegisterPersonData(
				PersonProperty.ThemeID,
				InventoryModel.InventoryData.GetThemeData(InventoryModel.SelectedThemeId).ThemeName,
				MixPanelPeopleActionType.set
				);

			personUpdateEvent.RegisterPersonData(
				PersonProperty.DiceID,
				InventoryModel.InventoryData.GetDiceName(InventoryModel.SelectedDiceId),
				MixPanelPeopleActionType.set
				);
		}

		private void RegisterFriendConnectorDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			// Friends.Count is read at call time, and both callers invoke this only when
			// IsInitialized is true or after DataInitialized settles.
			personUpdateEvent.RegisterPersonData(
				PersonProperty.BK_FriendAmount,
				FriendsManagementService.Friends.Count,
				MixPanelPeopleActionType.set
				);
		}

		private void SendPeopleUpdateAfterFriendInitialization(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			// Finally runs the callback whether DataInitialized resolves or rejects, so the update
			// is still sent if friend loading fails, using the Friends count at that moment.
			FriendsManagementService.DataInitialized.Finally(() =>
			{
				RegisterFriendConnectorDataToEvent(personUpdateEvent);

				SendPeopleUpdate(personUpdateEvent);

				return;
			});
		}

		private void SendPeopleUpdate(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
		{
			// The update is sent before the travel and reward checks below, in both the immediate
			// and the deferred path.
			BKAnalyticsManager.SendPeopleUpdate(personUpdateEvent);

			if (BoardModel.IsOwnBoard == false &&
				BKAnalyticsManager.IsInTravel == false)
			{
				//This scenario only happens when visitor notification is pressed and the user logs in the game from the backround
				BKAnalyticsManager.BeginSilentTravel();
			}

			//Check if we got any rewards from login and notify analytics if we did.
			if (LoginContext.RecivedFacebookReward)
			{
				ReportAnalyticsFacebookConnectedSignal.Dispatch();
			}
		}

		private string GetConnectionTypeString()
		{
			// The checks run in order. Any Facebook login, live or cached, wins. An authenticated
			// social game service comes next and maps to GooglePlay. Otherwise the result is
			// Local.
			if (BKFacebookService.IsLoggedIn || BKFacebookService.IsLoggedInUsingCachedData)
			{
				return CONNECTION_TYPE_FACEBOOK;
			}
			else if (SocialServicesUtils.IsAuthenticated(SocialGameServicesManager))
			{
				return CONNECTION_TYPE_GOOGLE_PLAY_GAMES;
			}
			else
			{
				return CONNECTION_TYPE_LOCAL_DEVICE;
			}
		}
	}
}
