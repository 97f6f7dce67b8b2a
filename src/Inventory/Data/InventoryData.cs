using BoardKings.Player;
using BoardKings.Themes.ContentData;
using MideRel.Extensions;
using Newtonsoft.Json.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Inventory.Data {
	
	public class InventoryData : IInventoryData {

		#region Const
		/// <summary>
		/// Used both as the fallback theme id and as the fallback index into the theme array, so
		/// theme id 0 is expected to sit at index 0.
		/// </summary>
		private const int FALLBACK_THEME_ID = 0;
		#endregion

		#region Local variables

		private readonly ThemeData[] _themes;
		private readonly Dictionary<int, ThemeData> _themesByThemeId = new Dictionary<int, ThemeData>();
		private readonly Dictionary<string, ThemeData> _themesByThemeName = new Dictionary<string, ThemeData>();
		private readonly Dictionary<string, ThemeData> _themesByAvatarName = new Dictionary<string, ThemeData>();
		private readonly Dictionary<string, ThemeData> _themesByDiceName = new Dictionary<string, ThemeData>();
		private readonly Dictionary<int, string> _avatarNamesById = new Dictionary<int, string>();
		private readonly Dictionary<int, string> _diceNamesById = new Dictionary<int, string>();
		private readonly Dictionary<int, int> _indicesByAvatarIds = new Dictionary<int, int>();
		private readonly Dictionary<int, int> _indicesByDiceIds = new Dictionary<int, int>();
		private Dictionary<int, AvatarData> _avatarsById;
		private Dictionary<int, bool> _diceUnlockedById;
		private int[,] _avatarIdsByIndices;
		private int[,] _diceIdsByIndices;

		#endregion

		/// <summary>
		/// availableThemes is copied to an array; later changes to the list do not affect the
		/// unlocked themes.
		/// </summary>
		public InventoryData(ThemeData[] themes, AvatarData[] availableAvatars, List<int> availableThemes, int[] unlockedDice) {
			_themes = themes;
			UnlockedThemeIds = availableThemes.ToArray();
			RebuildIndexes(themes, availableAvatars, unlockedDice);
		}

		public int[] UnlockedAvatarIds { get; private set; }

		public int[] UnlockedThemeIds { get; private set; }

		#region Private interface

		private void RebuildIndexes(ThemeData[] themes, AvatarData[] availableAvatars, int[] unlockedDieIds) {

			_themesByThemeId.Clear();
			_themesByThemeName.Clear();
			_themesByAvatarName.Clear();
			_themesByDiceName.Clear();
			_avatarNamesById.Clear();
			_diceNamesById.Clear();
			_indicesByDiceIds.Clear();
			_indicesByAvatarIds.Clear();

			Idol[] allIdolz = themes.SelectMany(data => data.GetAllIdols()).ToArray();
			var allDice = themes.SelectMany(theme => theme.GetAllDice()).ToArray();

			// Both grids are sized from the first theme's counts, so every theme is expected to
			// have the same number of dice and idols. A theme with more would overflow the grid.
			// Empty themes make First throw.
			_diceIdsByIndices = new int[_themes.Length, themes.First().GetAllDice().Count];
			_avatarIdsByIndices = new int[_themes.Length, themes.First().GetAllIdols().Count];

			UnlockedAvatarIds = availableAvatars
				.Where(data => data.TimesCollected > 0)
				.Select(avatar => avatar.AvatarId)
				.ToArray();

			// merge current player data to fill catalog; 
			_avatarsById = allIdolz.Select(idol => idol.Id).Distinct().ToDictionary(avatarId => avatarId, avatarId => new AvatarData{AvatarId = (byte)avatarId});
			foreach (var avatarData in availableAvatars) {
				_avatarsById[avatarData.AvatarId] = avatarData;
			}

			// Duplicate dice ids across themes make ToDictionary throw.
			_diceUnlockedById = allDice.ToDictionary(dice => dice.Id, i => unlockedDieIds.Contains(i.Id));

			themes.ForEach((themeIndex, theme) => {

				List<Idol> allIdols = theme.GetAllIdols();
				allIdols.ForEach((idolIndex, idol) => {
					// Later themes overwrite earlier ones when names or ids repeat.
					_themesByAvatarName[idol.IdolName] = theme;
					_avatarNamesById[idol.Id] = idol.IdolName;
					_avatarIdsByIndices[themeIndex, idolIndex] = idol.Id;
					_indicesByAvatarIds[idol.Id] = idolIndex;
				});

				List<Themes.ContentData.Dice> allDie = theme.GetAllDice();
				allDie.ForEach((diceIndex, dice) => {
					_themesByDiceName[dice.DiceName] = theme;
					_diceNamesById[dice.Id] = dice.DiceName;
					_diceIdsByIndices[themeIndex, diceIndex] = dice.Id;
					_indicesByDiceIds[dice.Id] = diceIndex;
				});

				_themesByThemeId[theme.ThemeId] = theme;
				_themesByThemeName[theme.ThemeName] = theme;
			});
		}

		private ThemeData GetFallbackTheme() {
			// Throws if no theme with id 0 exists.
			return _themesByThemeId[FALLBACK_THEME_ID];
		}

		private AvatarData GetFallbackAvatar() {
			return _avatarsById[GetFallbackIdol().Id];
		}

		private Idol GetFallbackIdol() {
			// Yields null when the fallback theme has no common idols, and callers then
			// dereference it.
			return GetFallbackTheme().CommonIdolz.FirstOrDefault();
		}

		private Themes.ContentData.Dice GetFallbackDice() {
			return GetFallbackTheme().CommonDice;
		}

		#endregion

		public void UpdateAvatar(AvatarData avatar) {

			_avatarsById[avatar.AvatarId] = avatar;

			if(avatar.TimesCollected > 0 && !UnlockedAvatarIds.Contains(avatar.AvatarId)) {
				// Ids already unlocked are not appended again.
				UnlockedAvatarIds = UnlockedAvatarIds.ConcatItems(avatar.AvatarId).ToArray();
			}
		}

		public void UnlockDice(int diceId) {
			// Also adds ids that were not in the catalog.
			_diceUnlockedById[diceId] = true;
		}

		public void UnlockTheme(int themeId) {
			if(UnlockedThemeIds.Contains(themeId)) { return; }
			UnlockedThemeIds = UnlockedThemeIds.ConcatItems(themeId).ToArray();
		}

		public void LockTheme(int themeId) {

			if(!UnlockedThemeIds.Contains(themeId)) { return; }

			var unlockedList = UnlockedThemeIds.ToList();
			unlockedList.Remove(themeId);
			UnlockedThemeIds = unlockedList.ToArray();
		}

		public AvatarData GetAvatarById(int avatarGid) {
			return !_avatarsById.ContainsKey(avatarGid)
				? GetFallbackAvatar()
				: _avatarsById[avatarGid];
		}

		public int[] GetUnlockedDieIds() {
			return _diceUnlockedById.Where(pair => pair.Value).Select(pair => pair.Key).ToArray();
		}

		#region Public API

		/// <summary>
		/// Returns theme data by it's unique id.
		/// </summary>
		/// <returns>The theme data.</returns>
		/// <param name="themeId">Theme identifier.</param>
		public ThemeData GetThemeData(int themeId) {
			return !_themesByThemeId.ContainsKey(themeId)
				? GetFallbackTheme()
				: _themesByThemeId[themeId];
		}

		/// <summary>
		/// Returns theme data by it's unique name id.
		/// </summary>
		/// <returns>The theme data.</returns>
		/// <param name="themeName">Theme name id.</param>
		public ThemeData GetThemeData(string themeName) {
			return !_themesByThemeName.ContainsKey(themeName)
				? GetFallbackTheme()
				: _themesByThemeName[themeName];
		}

		/// <summary>
		/// Returns the theme data associated to the provided avatar name.
		/// </summary>
		/// <returns>The avatar theme.</returns>
		/// <param name="avatarName">Avatar name.</param>
		public ThemeData GetAvatarTheme(string avatarName) {
			return !_themesByAvatarName.ContainsKey(avatarName)
				? GetFallbackTheme()
				: _themesByAvatarName[avatarName];
		}

		/// <summary>
		/// Returns theme data associated to the provided dice name id.
		/// </summary>
		/// <returns>The dice theme.</returns>
		/// <param name="diceName">Dice name.</param>
		public ThemeData GetDiceTheme(string diceName) {
			return !_themesByDiceName.ContainsKey(diceName)
				? GetFallbackTheme()
				: _themesByDiceName[diceName];
		}

		/// <summary>
		/// Returns avatar name with provided id.
		/// </summary>
		/// <returns>The avatar name.</returns>
		/// <param name="avatarId">Avatar identifier.</param>
		public string GetAvatarName(int avatarId) {
			return !_avatarNamesById.ContainsKey(avatarId)
				? GetFallbackIdol().IdolName
				: _avatarNamesById[avatarId];
		}

		/// <summary>
		/// Returns dice name with provided id.
		/// </summary>
		/// <returns>The dice name.</returns>
		/// <param name="diceId">Dice id.</param>
		public string GetDiceName(int diceId) {
			return !_diceNamesById.ContainsKey(diceId)
				? GetFallbackDice().DiceName
				: _diceNamesById[diceId];
		}

		/// <summary>
		/// Returns the theme data associated to the provided avatar id.
		/// </summary>
		/// <returns>The avatar theme.</returns>
		/// <param name="avatarId">Avatar identifier.</param>
		public ThemeData GetAvatarTheme(int avatarId) {

			string avatarName = GetAvatarName(avatarId);

			return !_themesByAvatarName.ContainsKey(avatarName)
				? GetFallbackTheme()
				: _themesByAvatarName[avatarName];
		}

		/// <summary>
		/// Returns theme data associated to the provided dice id.
		/// </summary>
		/// <returns>The dice theme.</returns>
		/// <param name="diceId">Dice identifier.</param>
		public ThemeData GetDiceTheme(int diceId) {

			string diceName = GetDiceName(diceId);

			return !_themesByDiceName.ContainsKey(diceName)
				? GetFallbackTheme()
				: _themesByDiceName[diceName];
		}

		/// <summary>
		/// Returns the theme data at the provided position in the theme list.
		/// </summary>
		/// <returns>The theme data.</returns>
		/// <param name="index">Theme position.</param>
		public ThemeData GetThemeByOrder(int index) {

			// Negative indices are not redirected and throw.
			if(index >= _themes.Length) {
				index = FALLBACK_THEME_ID;
			}

			return _themes[index];
		}

		/// <summary>
		/// Returns provided dice's sorting index.
		/// </summary>
		/// <returns>The dice sorting index.</returns>
		/// <param name="diceId">Dice identifier.</param>
		public int GetDiceSortingIndex(int diceId) {

			if(!_indicesByDiceIds.ContainsKey(diceId)) {
				diceId = GetFallbackDice().Id;
			}

			// When the fallback dice is itself not indexed, this throws.
			return _indicesByDiceIds[diceId];
		}

		/// <summary>
		/// Returns provided idol's sorting index.
		/// </summary>
		/// <returns>The avatar sorting index.</returns>
		/// <param name="avatarId">Avatar identifier.</param>
		public int GetAvatarSortingIndex(int avatarId) {

			if(!_indicesByAvatarIds.ContainsKey(avatarId)) {
				// Unknown avatars sort as index 0 rather than using the fallback idol.
				return 0;
			}

			return _indicesByAvatarIds[avatarId];
		}

		/// <summary>
		/// Returns provided theme's rank index.
		/// </summary>
		/// <returns>The theme sorting index.</returns>
		/// <param name="themeId">Theme identifier.</param>
		public int GetThemeSortingIndex(int themeId) {
			// Depends on the IndexOf extension for ids that are absent.
			return _themes.IndexOf(theme => theme.ThemeId == themeId);
		}

		/// <summary>
		/// Returns provided theme's rank index.
		/// </summary>
		/// <returns>The theme sorting index.</returns>
		/// <param name="themeName">Theme name.</param>
		public int GetThemeSortingIndex(string themeName) {
			// Unknown names resolve to the fallback theme and so to its index.
			return GetThemeSortingIndex(GetThemeData(themeName).ThemeId);
		}

		/// <summary>
		/// Returns dice id from inventory catalog at exact index.
		/// </summary>
		/// <returns>The dice.</returns>
		/// <param name="themeIndex">Theme index.</param>
		/// <param name="diceIndex">Dice index.</param>
		public int GetDiceFromIndexPath(int themeIndex, int diceIndex) {

			// Only upper bounds are checked; negative indices throw.
			if(themeIndex >= _diceIdsByIndices.GetLength(0) || diceIndex >= _diceIdsByIndices.GetLength(1)) {
				return GetFallbackDice().Id;
			}

			return _diceIdsByIndices[themeIndex, diceIndex];
		}

		/// <summary>
		/// Returns avatar id from inventory catalog at exact index.
		/// </summary>
		/// <returns>The avatar.</returns>
		/// <param name="themeIndex">Theme index.</param>
		/// <param name="avatarIndex">Avatar index.</param>
		public int GetAvatarFromIndexPath(int themeIndex, int avatarIndex) {

			if(themeIndex >= _avatarIdsByIndices.GetLength(0) || avatarIndex >= _avatarIdsByIndices.GetLength(1)) {
				return GetFallbackAvatar().AvatarId;
			}

			return _avatarIdsByIndices[themeIndex, avatarIndex];
		}

		public ThemeData[] AllThemes {
			get { return _themes; }
		}

		#endregion
	}
}
