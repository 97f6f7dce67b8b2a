/*
 * Holds the player's inventory state and turns appearance changes and unlocks into server
 * requests, signals, analytics events and new-item marks. ApplyPlayerInventoryState builds the
 * InventoryData that most other members read, so it has to run before them, and it raises
 * InventoryDataReadySignal when done. ChangeAppearence goes through the game server and dispatches
 * the success signal only on an OK response. ChangeAppearenceNoServer builds the request data
 * locally and dispatches ChangeAppearanceRequestSignal instead. Both build their analytics event
 * by comparing the requested items with the current PlayerModel values, and unlocks and collected
 * avatars are passed on to InventoryNewCollectedModel.
 */
using System;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Board;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.Communication;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Signals;
using BoardKings.Inventory.Data;
using strange.extensions.signal.impl;
using RSG;

namespace BoardKings.Inventory
{
	public class InventoryModel : IInventoryModel
	{
		[Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
		[Inject] public IBKLoggingService BKLoggingService { get; private set; }
		[Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public IInventoryNewCollectedModel InventoryNewCollectedModel { get; private set; }
		[Inject] public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; } 
		[Inject] public ChangeAppearanceRequestSignal ChangeAppearanceRequestSignal { get; private set; }
		[Inject] public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

		
		/// <summary>
		/// Raised at the end of ApplyPlayerInventoryState, after _data has been rebuilt and
		/// ThemeAssetsProvider has been initialized.
		/// </summary>
		public Signal InventoryDataReadySignal { get; private set; }

		private PlayerMetaData _latestMetaData;
		/// <summary>
		/// Replaced as a whole on each ApplyPlayerInventoryState and null until the first call, so
		/// every member that reads it depends on that call having happened.
		/// </summary>
		private InventoryData _data;

		public InventoryModel()
		{
			InventoryDataReadySignal = new Signal();
		}

		public int SelectedThemeId { get; set; }
		public int SelectedAvatarId { get; set; }
		public int SelectedDiceId { get; set; }
		/// <summary>
		/// Looks up the theme of the selected dice in _data, so inventory data must have been
		/// applied first.
		/// </summary>
		public int SelectedDiceThemeId
		{
			get
			{
				return _data.GetDiceTheme(SelectedDiceId).ThemeId;
			}
		}

		/// <summary>
		/// Order in which avatar types cycle; when it is null, GetNextAvatarType falls back to
		/// plain enum order.
		/// </summary>
		public byte[] IdolsTypeOrder { get; set; }

		/// <summary>
		/// Once the highest available type is reached it wraps to the first entry of
		/// IdolsTypeOrder, or 0 without one; otherwise it takes the entry after the current type's
		/// position, wrapping at the end. Example: order {2,0,1}, type 0, highest 1: type 0 sits at
		/// position 1, so the result is order[2] = 1.
		/// </summary>
		public byte GetNextAvatarType(AvatarData avatar)
		{
			byte avatarType = avatar.AvatarType;
			if (avatarType == avatar.HighestAvailableAvatarType)
			{
				return IdolsTypeOrder != null ? IdolsTypeOrder[0] : (byte) 0;
			}

			var values = ((AvatarType[])Enum.GetValues(typeof(AvatarType))).Cast<AvatarType>();
			int? avatarTypeIndex = GetAvatarTypeIndex(avatarType);
			if (avatarTypeIndex != null)
			{
				return IdolsTypeOrder[(avatarTypeIndex.Value + 1) % IdolsTypeOrder.Length];
			}

			// Reached when there is no order or the type is not in it: steps to the next enum
			// value modulo the number of AvatarType values, so the last value wraps to 0.
			return (byte)((avatarType + 1) % values.Count<AvatarType>());
		}

		/// <summary>
		/// Returns the position of avatarType in IdolsTypeOrder, or null when there is no order or
		/// the type is absent; the fast path covers an order whose entry at index t equals t.
		/// </summary>
		private int? GetAvatarTypeIndex(byte avatarType)
		{
			if (IdolsTypeOrder == null)
			{
				return null;
			}

			//check the index first and if that's it then we are good. otherwise search for it
			if (avatarType < IdolsTypeOrder.Length && IdolsTypeOrder[avatarType] == avatarType)
			{
				return avatarType;
			}

			// Linear scan, so with duplicate entries the first match wins.
			for (int i = 0; i < IdolsTypeOrder.Length; i++)
			{
				if (IdolsTypeOrder[i]==avatarType)
				{
					//got it
					return i;
				}
			}

			return null;
		}

		/// <summary>
		/// The promise resolves on an OK result and rejects with a null exception otherwise; no
		/// signal or analytics are sent on a non-OK result.
		/// </summary>
		public IPromise ChangeAppearence(ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType changeAppearanceSourceType = ChangeAppearanceSourceType.Inventory)
		{
			return GameServerMediatorService.RequestChangeAppearance(changeAppearanceData.AvatarId,
				changeAppearanceData.AvatarType, changeAppearanceData.BoardThemeId, changeAppearanceData.DiceId, changeAppearanceData.AllowUsingPremium)
				.Then(response =>
				{
					if (response.Result == ServerResponseStatusType.OK)
					{
						// The event is built before the success signal is dispatched, so its
						// comparisons against PlayerModel read the state held before any listener
						// reacts.
						var analytics = CreateChangeAppearenceAnalytic(response.CurrentAvatar, changeAppearanceData, changeAppearanceSourceType);
						ResponseChangeAppearanceSuccessSignal.Dispatch(response, changeAppearanceSourceType);

						if (analytics != null)
						{
							BKAnalyticsManager.SendSessionEvent(analytics);
						}

						return Promise.Resolved();
					}

					return Promise.Rejected(null);
				});
		}

		/// <summary>
		/// Local counterpart of ChangeAppearence: it makes no server call and returns no promise,
		/// and the avatar comes from _data instead of a server response.
		/// </summary>
		public void ChangeAppearenceNoServer(ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType changeAppearanceSourceType)
		{
			ChangeAppearanceRequestData requestData = CreateChangeAppearanceRequestData(changeAppearanceData);
			
			var analytics = CreateChangeAppearenceAnalytic(requestData.CurrentAvatar, changeAppearanceData, changeAppearanceSourceType);
			ChangeAppearanceRequestSignal.Dispatch(requestData);
			if (analytics != null)
			{
				BKAnalyticsManager.SendSessionEvent(analytics);
			}
		}

		/// <summary>
		/// Leaves CurrentAvatar null when no avatar id is requested; the dice and board ids pass
		/// through as given, null included.
		/// </summary>
		private ChangeAppearanceRequestData CreateChangeAppearanceRequestData(ChangeAppearanceData changeAppearanceData)
		{
			AvatarData newAvatar = null;
			if (changeAppearanceData.AvatarId != null)
			{
				newAvatar = _data.GetAvatarById(changeAppearanceData.AvatarId.Value);	
			}
			
			return new ChangeAppearanceRequestData()
			{
				CurrentAvatar = newAvatar,
				CurrentDiceId = changeAppearanceData.DiceId,
				CurrentSkinId = changeAppearanceData.BoardThemeId
			};
		}

		/// <summary>
		/// Returns null for CheatEngine and Tutorial sources, so those changes are not reported.
		/// Avatar id, name, type, size, theme and rarity are filled only when they differ from the
		/// player's current values and stay null otherwise, while the board theme and dice names
		/// are filled whenever an id is requested.
		/// </summary>
		private BKAnalyticsEventAppearanceChange CreateChangeAppearenceAnalytic(AvatarData currentAvatar, ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType changeAppearanceSourceType)
		{
			if (changeAppearanceSourceType == ChangeAppearanceSourceType.CheatEngine || changeAppearanceSourceType == ChangeAppearanceSourceType.Tutorial)
			{
				return null;
			}

			AvatarType? newAvatarType = null;
			AvatarSizeType? newAvatarSize = null;
			int? newAvatarId = null;
			string newAvatarName = null;
			string newAvatarTheme = null;
			IdolRarityType? newRarity = null;
			if (changeAppearanceData.AvatarId != null && currentAvatar != null)
			{
				AvatarData newAvatar = currentAvatar;
				//Theoretically, the returned avatar from the server might be the same as our current avatar
				newAvatarId = IsAvatarIdChanged(newAvatar.AvatarId) ? newAvatar.AvatarId : (int?)null;

				// The name is looked up only for a changed id, so an unchanged avatar reports no
				// name.
				if (newAvatarId != null)
				{
					newAvatarName = _data.GetAvatarName(newAvatarId.Value);
				}
				
				
				newAvatarType = IsAvatarTypeChanged((AvatarType) newAvatar.AvatarType) ? (AvatarType) newAvatar.AvatarType : (AvatarType?) null;
				var avatarSize = (AvatarSizeType) newAvatar.AvatarSize;
				newAvatarSize = IsAvatarSizeChanged(avatarSize) ? avatarSize : (AvatarSizeType?) null;

				newAvatarTheme = IsAvatarThemeChanged(newAvatar.AvatarId) ? _data.GetAvatarTheme(newAvatar.AvatarId).ThemeName : null;
				newRarity = IsAvatarRarityChanged(newAvatar.AvatarId) ? _data.GetAvatarById(newAvatar.AvatarId).Rarity : (IdolRarityType?) null;
			}

			string newBoardThemeName = changeAppearanceData.BoardThemeId != null ? _data.GetThemeData(changeAppearanceData.BoardThemeId.Value).ThemeName : null;
			string newDiceName = changeAppearanceData.DiceId != null ? _data.GetDiceName(changeAppearanceData.DiceId.Value) : null;
			
			return new BKAnalyticsEventAppearanceChange(newBoardThemeName, newDiceName, newAvatarName, newAvatarType,
											newAvatarSize, newAvatarTheme, newRarity, changeAppearanceSourceType);
		}

		/// <summary>
		/// These comparisons read the current values from PlayerModel; the theme and rarity checks
		/// also look up that current avatar in _data.
		/// </summary>
		public bool IsAvatarIdChanged(int newAvatarId)
		{
			return PlayerModel.AvatarId != newAvatarId;
		}

		public bool IsAvatarTypeChanged(AvatarType newAvatarType)
		{
			return PlayerModel.AvatarType != newAvatarType;
		}

		public bool IsAvatarSizeChanged(AvatarSizeType newAvatarSize)
		{
			return PlayerModel.AvatarSize != newAvatarSize;
		}

		public bool IsAvatarThemeChanged(int newAvatarId)
		{
			int previousTheme = _data.GetAvatarTheme(PlayerModel.AvatarId).ThemeId;
			int newTheme = _data.GetAvatarTheme(newAvatarId).ThemeId;
			return previousTheme != newTheme;
		}

		public bool IsAvatarRarityChanged(int newAvatarId)
		{
			IdolRarityType? previousRarity = _data.GetAvatarById(PlayerModel.AvatarId).Rarity;
			IdolRarityType? newRarity = _data.GetAvatarById(newAvatarId).Rarity;
			return previousRarity != newRarity;
		}

		/// <summary>
		/// Null metadata leaves all state untouched and raises no ready signal. Otherwise the
		/// selected dice comes from the metadata but the selected theme comes from ownBoardSkin,
		/// and _data is rebuilt from the available avatars, board skins and dice.
		/// ThemeAssetsProvider is initialized before listeners hear InventoryDataReadySignal.
		/// </summary>
		public void ApplyPlayerInventoryState(PlayerMetaData playerMetaData, ThemeData[] themes, int ownBoardSkin)
		{
			//If there's no metadata - stop.
			if (playerMetaData == null)
			{
				return;
			}

			_latestMetaData = playerMetaData;
			SelectedDiceId = playerMetaData.CurrentDice;
			SelectedThemeId = ownBoardSkin;
			_data = new InventoryData(themes, playerMetaData.AvailableAvatars.ToArray(), playerMetaData.AvailableBoardSkins.ToList(), playerMetaData.AvailableDice.ToArray());
			ThemeAssetsProvider.Initialize(themes);

			InventoryDataReadySignal.Dispatch();
		}

		/// <summary>
		/// Marks the dice as unlocked in _data and flags it as new in InventoryNewCollectedModel.
		/// </summary>
		public void UnlockDice(int diceId)
		{
			_data.UnlockDice(diceId);
			InventoryNewCollectedModel.AddNewDice(diceId);
		}

		/// <summary>
		/// This method unlocks a single theme, and returns the next selected theme (if applicable). 
		/// </summary>
		public IPromise<int?> UnlockTheme(int themeId, bool sendServerRequest)
		{
			// Local unlock with no server call; the promise resolves with null because no
			// selection changes.
			if (sendServerRequest == false)
			{
				_data.UnlockTheme(themeId);
				InventoryNewCollectedModel.NewThemeAdded();
				return Promise<int?>.Resolved (null);
			}

			return GameServerMediatorService.RequestUnlockTheme(themeId).Then(response =>
			{
				PlayerMetaData responseMetaData = response.MetaData;

				// Unlocks every board skin the server now lists that _data does not yet have, not
				// only themeId. For example, unlocked {1,2} and response {1,2,3,5} unlock 3 and 5
				// and add two new-theme marks.
				var unlockedThemes = responseMetaData.AvailableBoardSkins.Where(availableBoardSkin => !_data.UnlockedThemeIds.Contains(availableBoardSkin)).ToList();
				foreach (var unlockedTheme in unlockedThemes)
				{
					_data.UnlockTheme(unlockedTheme);
					InventoryNewCollectedModel.NewThemeAdded();
				}

				// Resolves with the server's current skin id, or null when the response carries
				// none.
				var newSelectedTheme = response.CurrentSkinId;
				return Promise<int?>.Resolved(newSelectedTheme.HasValue ? newSelectedTheme.Value : (int?)null);
			});
		}

		public IInventoryData InventoryData
		{
			get
			{
				return _data;
			}
		}

		/// <summary>
		/// Updates the avatar's entry in _data and flags its id as new.
		/// </summary>
		public void CollectAvatar(AvatarData avatarData)
		{
			_data.UpdateAvatar(avatarData);
			InventoryNewCollectedModel.AddNewAvatar(avatarData.AvatarId);
		}
		
		/// <summary>
		/// Sends a people update that sets the name, type, size, theme and rarity of the avatar
		/// held in PlayerModel.AvatarId.
		/// </summary>
		public void RegisterAvatarDataToPeopleUpdate(int avatarId)
		{
			BKAnalyticsComplexPeopleUpdateEvent updateAvatarDataEvent = new BKAnalyticsComplexPeopleUpdateEvent();
			var newAvatarData = InventoryData.GetAvatarById(PlayerModel.AvatarId);
					
			updateAvatarDataEvent.RegisterPersonData(PersonProperty.AvatarID, InventoryData.GetAvatarName(newAvatarData.AvatarId), MixPanelPeopleActionType.set);
			updateAvatarDataEvent.RegisterPersonData(PersonProperty.AvatarType, ((AvatarType)newAvatarData.AvatarType).ToString(), MixPanelPeopleActionType.set);
			updateAvatarDataEvent.RegisterPersonData(PersonProperty.AvatarSize, newAvatarData.AvatarSize, MixPanelPeopleActionType.set);
			updateAvatarDataEvent.RegisterPersonData(PersonProperty.AvatarTheme, InventoryData.GetAvatarTheme(newAvatarData.AvatarId).ThemeName, MixPanelPeopleActionType.set);
			updateAvatarDataEvent.RegisterPersonData(PersonProperty.AvatarRarity, newAvatarData.Rarity.ToString(), MixPanelPeopleActionType.set);
			
			BKAnalyticsManager.SendPeopleUpdate(updateAvatarDataEvent);
		}

	}
}
