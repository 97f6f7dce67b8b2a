/*
 * Contract for one building tile on the board, identified by an integer Id. Callers drive the tile
 * by passing BuildingData into its calls for setup, takeover, piggy attack, liberation, damage,
 * repair, destruction, recovery and upgrade. Theme, bunny pointing and visibility changes are
 * separate calls, and Dispose releases the tile. TransformToIcon returns an RSG promise, while
 * UpgradeBuilding defaults to a non-crane upgrade with no completion callback.
 */
using BoardKings.Building;
using BoardKings.Layouts.Definitions;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using BoardKings.Themes.Data;
using RSG;
using System;

namespace BoardKings.Board
{
    public interface IBuildingTile
    {
        int Id { get; }

        void SetupBuilding(BuildingData buildingData);
        void SetupDependencyConstruction(DefinitionDependency definition);
        void SetupSaleQuest(BuildingData buildingData);

        void ApplyTheme(IBoardSkinData skinData);

        void TakeOver(BuildingData buildingData, bool interactive);
        void AttackPiggy(BuildingData buildingData, bool interactive);
        void LiberateBuilding(BuildingData buildingData, BasePlayer occupier);

        void DamageBuilding(BuildingData buildingData, bool animate);
        void FixBuilding(BuildingData buildingData);

        void DestroyBuilding(BuildingData buildingData, bool interactive);

        void ClaimBonus();

        void PointBunnies(ShowBunnysPointingToQuestSignalData pointingBunniesData, bool isDependency);

        void RecoverBuilding(BuildingData buildingData);
        void UpgradeBuilding(BuildingData buildingData, bool isCrane = false, Action callback = null);

        void SetVisiblity(bool visible, bool animate = false);

        void Dispose();

        IPromise TransformToIcon();
    }
}
