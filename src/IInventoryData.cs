/*
 * Contract for the player's inventory. It covers avatar, theme and dice lookups by numeric id or
 * by name, sorting indexes, unlocked ids, and theme lock state. It sits in the global namespace.
 */
using BoardKings.Player;
using BoardKings.Themes.ContentData;

public interface IInventoryData
{
    int[] UnlockedAvatarIds { get; }
    int[] UnlockedThemeIds { get; }

    AvatarData GetAvatarById(int avatarGid);
    int[] GetUnlockedDieIds();

    ThemeData GetThemeData(int themeId);
    ThemeData GetThemeData(string themeName);
    ThemeData GetAvatarTheme(string avatarName);
    ThemeData GetAvatarTheme(int avatarId);
    ThemeData GetDiceTheme(string diceName);
    ThemeData GetDiceTheme(int diceId);
    ThemeData GetThemeByOrder(int index);
    ThemeData[] AllThemes { get; }

    int GetDiceSortingIndex(int diceId);
    int GetAvatarSortingIndex(int avatarId);
    int GetThemeSortingIndex(int themeId);
    int GetThemeSortingIndex(string themeName);

    string GetAvatarName(int avatarId);
    string GetDiceName(int diceId);

    /// <summary>
    /// These two map a position, given as a theme index plus an item index within that theme, to a
    /// dice id or an avatar id.
    /// </summary>
    int GetDiceFromIndexPath(int themeIndex, int diceIndex);
    int GetAvatarFromIndexPath(int themeIndex, int avatarIndex);


    void UnlockTheme(int themeId);
    void LockTheme(int themeId);
}
