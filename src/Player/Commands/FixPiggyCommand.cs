/*
 * Repairs the piggy bank on the player's own board. It finds the first PiggyBank building and,
 * only if one exists, is damaged and the board is the player's own, clears the damaged flag and
 * dispatches BuildingDataChangedSignal with its index.
 */
namespace BoardKings.Player.Commands
{
    using BoardKings.Board;
    using BoardKings.Building;
    using BoardKings.Building.Signals;
    using MideRel.Extensions;
    using BoardKings.Economy;
    using strange.extensions.command.impl;

    public class FixPiggyCommand : Command
    {
        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        public override void Execute()
        {
            BuildingTileData buildingTileData = BoardModel.GetFirstBuildingByType(BuildingType.PiggyBank);

            // The null check comes first, so the damaged flag is never read from a missing
            // building.
            bool shouldFix = buildingTileData != null && buildingTileData.BuildingData.IsDamaged
                                                         && BoardModel.IsOwnBoard;

            if (!shouldFix)
            {
                return;
            }

            buildingTileData.BuildingData.IsDamaged = false;

            BuildingDataChangedSignal.Dispatch(buildingTileData.BuildingIndex);
        }
    }
}
