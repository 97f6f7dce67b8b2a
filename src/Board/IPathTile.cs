/*
 * Contract for one path tile, identified by an Id and carrying a TileContext. Setup and
 * quest-indicator sync take the tile's view data together with the related building data. The
 * remaining calls adjust visuals: highlight, resource text, king rolls, police, gatcha lock state,
 * upgrade indicators, layout quest item, visibility and party mode.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Layouts.InGame;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Themes.Data;

namespace BoardKings.Board
{
    public interface IPathTile
    {
        int Id { get; }

        TileContext TileContext { get; }

        void ApplyTheme(IBoardSkinData skinData);

        void SetupTile(PathTileViewData tileData, BuildingData buildingData);

        void SyncQuestIndicator(BuildingData buildingData, PathTileViewData tileData);

        void PutPoliceOnTile(PathTileViewData tileData);

        void SetHighlight(float targetValue);

        /// <summary>
        /// The delay defaults to zero, so the tween toward targetValue starts at once and runs for
        /// tweenDuration.
        /// </summary>
        void TweenHighlight(float targetValue, float tweenDuration, float delay = 0f);

        void UpdateResourceText(BKResource resourceEarned);

        void UpdateKingRolls(int rollsToUnlock);

        void OnKingUpdated(MinglePlayer currentKing);

        void ChangeOnTopVisualsVisibility(bool isVisible);

        void SetGatchaState(bool isLocked, int bunniesToUnlock);

        void ChangeUpgradeIndicatorsVisibility(bool isVisible);

        void ShowHideLayoutQuestItem(bool show);

        void SetVisibility(bool visible);

        void TogglePartyMode(bool on);

        void Dispose();
    }
}
