/*
 * Builds the step list for a player's walk along the board path. A dice throw becomes a total step
 * count, and then one step record is made per tile. The records start at the tile after the start
 * and wrap modulo the path length. Each record takes the tile, its building type, any mingle tile
 * type and the cop flag from the board model. The throw overload then fills each step's earned
 * resources from that step's pass-by bonuses, plus the landing bonus on the final step.
 */
using BoardKings.Board;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using BoardKings.Building;

namespace BoardKings.Player.Helpers
{
    /// <summary>
    /// Helps to create the steps for player walking animations
    /// </summary>
    public static class PlayerMovementHelper
    {
        public static PlayerMoveData GeneratePlayerMoveData(IBoardModel boardModel, int startingTile,
            ThrowResultsData throwResults)
        {
            // Sums every die; for example, results 3 and 4 give 7 steps.
            int steps = 0;

            foreach (var dicerResult in throwResults.DiceResults)
            {
                steps += dicerResult;
            }

            var data = GeneratePlayerMoveData(boardModel, startingTile, steps);

            // Step i is paired with PassbyBonuses[i], so that list needs an entry for each step.
            for (int i = 0; i < data.Steps.Count; i++)
            {
                PlayerStepMoveData playerStepMoveData = data.Steps[i];
                bool isLastStep = (i == data.Steps.Count - 1);
                playerStepMoveData.ResourceEarned = GetResourcesGained(throwResults, i, isLastStep);
            }

            return data;
        }

        private static BKResource GetResourcesGained(ThrowResultsData throwResults, int stepIndex, bool isLastStep)
        {
            BKResource resourcesGained = BKResource.Zero;

            // With no pass-by bonuses, a step earns nothing unless it is the last one, which still
            // gets the landing bonus.
            if (throwResults.PassbyBonuses != null)
            {
                var bonusInStep = throwResults.PassbyBonuses[stepIndex];
                foreach (var bkResource in bonusInStep)
                {
                    resourcesGained += bkResource;
                }
            }

            if (isLastStep)
            {
                resourcesGained += throwResults.LandedTileBonus;
            }

            return resourcesGained;
        }

        public static PlayerMoveData GeneratePlayerMoveData(IBoardModel boardModel, int startingTile, int totalSteps)
        {
            var data = new PlayerMoveData();
            // The counter starts at 1, so the starting tile is never a step; a total of zero or
            // less yields an empty list.
            for (byte i = 1; i <= totalSteps; i++)
            {
                // Example: start 38 on a 40-tile path, i = 3 gives (3 + 38) % 40 = 1, so the walk
                // wraps to tile 1.
                byte pathTileIndex = (byte)((i + startingTile) % boardModel.PathTileCount);
                bool isLastStep = (i == totalSteps);
                PlayerStepMoveData stepData = GenerateStepData(boardModel, pathTileIndex, isLastStep);
                data.Steps.Add(stepData);
                
            }
            return data;
        }

        public static PlayerStepMoveData GenerateStepData(IBoardModel boardModel, byte pathTileIndex, bool isLastStep)
        {
            var stepData = new PlayerStepMoveData {PathTileIndex = pathTileIndex, IsLastStep = isLastStep};

            var tile = boardModel.GetPathTile(pathTileIndex);
            var attachedBuilding = boardModel.GetAttachedBuilding(pathTileIndex);
            var buildingData = attachedBuilding.BuildingData;
            BuildingType buildingType = buildingData.Type;

            MingleTileType? mingleTileType = null;
            // The mingle tile type stays null when the board has no current distribution.
            if (boardModel.CurrenMingleTileTypeDistribution != null)
            {
                var mingleTilePoolTile = boardModel.CurrenMingleTileTypeDistribution[pathTileIndex];
                mingleTileType = mingleTilePoolTile.Type;
            }

            stepData.MingleTileType = mingleTileType;
            stepData.BuildingType = buildingType;
            stepData.Tile = tile;
            stepData.HasCop = tile.PathTile.HasCop;
            return stepData;
        }
    }
}
