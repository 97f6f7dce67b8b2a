/*
 * Simulates a move on the board locally. TraverseBoard steps the tile index forward one tile at a
 * time, wrapping at the board length, and asks for a pass-by bonus on each tile entered. It then
 * asks for a land-on bonus for the final tile. WithProgression selects which formula pair computes
 * these bonuses, and each gain is scaled by Multiplier. Every building lookup goes from tile to
 * LinkedBuildingIndex to Buildings. TraverseBoard writes the new index back into the config, and
 * the bonus helpers read that field to find the current tile, so the config must not be shared
 * across concurrent moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Tutorial;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// Input for one move. CurrentOnBoardIndex is the start tile on entry and holds the landing
    /// tile on return. DoGain defaults to true and Multiplier defaults to 1.
    /// </summary>
    public class MockBoardTraversalConfig
    {
        public BoardData BoardData;
        public byte CurrentOnBoardIndex;
        public int TraversedTiles;
        public BoardKings.LoginSettings.LoginSettingsData LoginSettings;
        public bool IsDouble;
        public bool WithProgression;
        public bool DoGain = true;
        public MockConfiguration MockConfiguration;
        public int Multiplier = 1;
    }

    public class MockBoardTraverser
    {
        /// <summary>
        /// With GetPassBy's +1, level 2 at zero-based position 0 forms the key "L2P1".
        /// </summary>
        private const string PASSBY_KEY_FORMAT = "L{0}P{1}";

        /// <summary>
        /// Passed as the position for special progression buildings, so their key position part
        /// becomes 9 after GetPassBy's +1.
        /// </summary>
        private const int SPECIAL_BUILDING_INDEX = 8;

        public static BoardTraverseResult TraverseBoard(MockBoardTraversalConfig config)
        {
            var result = new BoardTraverseResult();

            // This count is the modulus for stepping, so a board with no tiles and a positive
            // TraversedTiles cannot be traversed.
            var numberOfTiles = config.BoardData.Tiles.Count;

            var traversingResult = new BKResource();
            
            // Each iteration moves first and then scores the tile just entered, so the start tile
            // earns nothing. On a 20-tile board, starting at 18 with 3 steps visits 19, 0 and 1,
            // and 1 is the landing tile.
            for (var i = 0; i < config.TraversedTiles; i++)
            {
                config.CurrentOnBoardIndex = (byte)((config.CurrentOnBoardIndex + 1) % numberOfTiles);

                var gain = BKResource.Zero;

                // With DoGain false, each step still appends a zero gain, so StepsGain keeps one
                // entry per tile.
                if (config.DoGain)
                {
                    // The final step is also the landing tile. Only the progression pass-by
                    // formula reads this flag, and it uses it to skip the town hall and piggy bank
                    // extras there.
                    bool isLastStep = (i == config.TraversedTiles - 1);
                    // Any IsDouble factor is applied inside the pass-by helper, and Multiplier is
                    // applied after it, so the two compound.
                    gain = GetPassByBonus(config, isLastStep) * config.Multiplier;
                }

                traversingResult += gain;


                // Each inner list holds exactly one gain here.
                var gainList = new List<BKResource>();
                gainList.Add(gain);

                result.StepsGain.Add(gainList);
            }

            result.LandGain = BKResource.Zero;

            if (config.DoGain)
            {
            result.LandGain = GetLandOnBonus(config) * config.Multiplier;
            }

            traversingResult += result.LandGain;

            // This assigns, not subtracts: any energy gathered from bonuses is discarded and the
            // result always reports an energy of -1.
            traversingResult.Energy = -1;
            
            // TraverseResources is captured here, so the landmark override of LandGain below
            // replaces LandGain alone and does not change this total.
            result.TraverseResources = traversingResult;
            result.CurrentOnBoardIndex = config.CurrentOnBoardIndex;

            PathTileData landedTile = config.BoardData.Tiles[config.CurrentOnBoardIndex];
            BuildingData landedBuilding = config.BoardData.Buildings[landedTile.LinkedBuildingIndex];

            if (landedBuilding != null)
            {
                result.LandedOnBuilding = landedBuilding.Type;
            }
            // LandmarkId is nullable and only non-null ids are looked at. The bonus type comes
            // from MockConfiguration when UseLandmarkBonusType is set. Otherwise it comes from the
            // login-settings landmark with a matching id, and falls back to LandEnergy when none
            // matches.
            if (config.DoGain && landedBuilding.LandmarkId != null)
            {
                LandmarkBonusType bonusType = LandmarkBonusType.LandEnergy;
                if (config.MockConfiguration != null &&
                    config.MockConfiguration.UseLandmarkBonusType)
                {
                    bonusType = config.MockConfiguration.LandmarkBonusType;
                }
                else
                {
                    var landmarkData = config.LoginSettings.LandmarkSettings.Landmarks
                        .FirstOrDefault(data => data.Id == landedBuilding.LandmarkId.Value);

                    if (landmarkData != null)
                    {
                        bonusType = landmarkData.BonusType;
                    }
                }

                // Both cases replace LandGain outright, with 5 Energy or 500 Keys, and ignore
                // Multiplier. Any other bonus type keeps the LandGain computed above.
                switch (bonusType)
                {
                    case LandmarkBonusType.LandEnergy:
                        result.LandGain = new BKResource
                        {
                            Energy = 5,
                        };
                        break;
                    case LandmarkBonusType.LandCoins:
                        result.LandGain = new BKResource
                        {
                            Keys = 500
                        };
                        break;
                }
            }
            


            return result;
        }

        /// <summary>
        /// Chooses between the progression and no-progression land formulas using WithProgression.
        /// </summary>
        private static BKResource GetLandOnBonus(MockBoardTraversalConfig traversalConfig)
        {
            if (traversalConfig.WithProgression)
            {
                return GetProgressionLandOnBonus(traversalConfig);
            }
            return GetNoProgressionLandOnBonus(traversalConfig);
        }

        /// <summary>
        /// Same choice as above, for the per-step pass-by formulas.
        /// </summary>
        private static BKResource GetPassByBonus(MockBoardTraversalConfig traversalConfig, bool isLastStep)
        {
            if (traversalConfig.WithProgression)
            {
                return GetProgressionPassByBonus(traversalConfig, isLastStep);
            }
            return GetNoProgressionPassByBonus(traversalConfig, isLastStep);
        }

        /// <summary>
        /// The base bonus is paid only for a tile whose building is not damaged, not occupied and
        /// not a built town hall. Special progression buildings look up the table with the board's
        /// tutorial progression level at position 8. Other buildings use their own level and house
        /// order position. Town hall and piggy bank extras are added on every step but the last,
        /// and the IsDouble factor is applied last.
        /// </summary>
        private static BKResource GetProgressionPassByBonus(MockBoardTraversalConfig traversalConfig, bool isLastStep)
        {
            var building = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);

            BKResource bonus = BKResource.Zero;

            // A damaged flag on a level-0 building is ignored, so such a building still earns the
            // bonus.
            var isBuildingDamaged = building.IsDamaged && building.Level > 0;
            var isTownHallBuilt = BuildingUtils.IsBuiltTownHall(building);

            bool shouldGivePassBonus = !isBuildingDamaged &&
                                       building.OccupiedBy == null &&
                                       !isTownHallBuilt;

            if (shouldGivePassBonus)
            {
                var currentBoardIndex = GetBuildingIndex(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);
                var houseOrderPosition = BuildingUtils.GetHouseOrderPosition(traversalConfig.BoardData, currentBoardIndex);

                var isSpecialProgressionBuilding = BuildingUtils.IsSpecialProgressionBuilding(building);
                bonus = isSpecialProgressionBuilding
                    ? GetPassBy(BuildingUtils.GetTutorialProgressionLevel(traversalConfig.BoardData),
                        SPECIAL_BUILDING_INDEX)
                    : GetPassBy(building.Level, houseOrderPosition);
            }

            // On the final step these extras are left to the land-on formula, which has its own
            // town hall and piggy bank branches.
            if (!isLastStep)
            {
                if (isTownHallBuilt)
                {
                    bonus += traversalConfig.LoginSettings.PassBonuses.BaseGoTile;
                }
                else if (building.Type == BuildingType.PiggyBank && building.Level > 0)
                {
                    bonus += traversalConfig.LoginSettings.PassBonuses.PiggyBank;
                }
            }

            if (traversalConfig.IsDouble)
            {
                bonus *= traversalConfig.LoginSettings.DoubleBonuses.RegularBuilding;
            }

            return bonus;
        }

        /// <summary>
        /// Houses give RegularBuilding plus RegularBuilding × UpgradedBuildingFormula for each
        /// level, so level 0 yields RegularBuilding alone. A damaged house above level 0 gives
        /// nothing.
        /// </summary>
        private static BKResource GetProgressionLandOnBonus(MockBoardTraversalConfig traversalConfig)
        {
            var building = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);
            if (BuildingUtils.IsHouse(building.Type))
            {
                if (building.IsDamaged && building.Level > 0)
                {
                    return new BKResource();
                }

                return traversalConfig.LoginSettings.LandBonuses.RegularBuilding +
                       traversalConfig.LoginSettings.LandBonuses.RegularBuilding *
                       traversalConfig.LoginSettings.LandBonuses.UpgradedBuildingFormula * building.Level;
            }
            else if (BuildingUtils.IsBuiltTownHall(building))
            {
                // A built town hall gets BaseGoTile plus TownHallUpgradeBonus for each level.
                var bonus = traversalConfig.LoginSettings.TownHallUpgradeBonus * building.Level;
                var totalLandOnBonus = traversalConfig.LoginSettings.LandBonuses.BaseGoTile + bonus;

                return totalLandOnBonus;
            }
            else if (building.Type == BuildingType.PiggyBank && building.Level > 0)
            {
                // A piggy bank above level 0 gets its land bonus plus PiggyBankUpgradeBonus for
                // each level. A level-0 piggy bank falls through to the empty result.
                var bonus = traversalConfig.LoginSettings.PiggyBankUpgradeBonus * building.Level;
                var totalLandOnBonus = traversalConfig.LoginSettings.LandBonuses.PiggyBank + bonus;

                return totalLandOnBonus;
            }

            return new BKResource();
        }

        /// <summary>
        /// The house formula matches the progression version. Town hall and piggy bank pay their
        /// flat land bonus with no scaling by level.
        /// </summary>
        private static BKResource GetNoProgressionLandOnBonus(MockBoardTraversalConfig traversalConfig)
        {
            var building = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);
            if (BuildingUtils.IsHouse(building.Type))
            {
                if (building.IsDamaged && building.Level > 0)
                {
                    return new BKResource();
                }

                return traversalConfig.LoginSettings.LandBonuses.RegularBuilding +
                       traversalConfig.LoginSettings.LandBonuses.RegularBuilding *
                       traversalConfig.LoginSettings.LandBonuses.UpgradedBuildingFormula * building.Level;
            }
            else if (BuildingUtils.IsBuiltTownHall(building))
            {
                return traversalConfig.LoginSettings.LandBonuses.BaseGoTile;
            }
            else if (building.Type == BuildingType.PiggyBank && building.Level > 0)
            {
                return traversalConfig.LoginSettings.LandBonuses.PiggyBank;
            }


            return new BKResource();
        }

        /// <summary>
        /// Every eligible building earns RegularBuilding, and houses add level scaling on top of
        /// it. isLastStep is not read, so the town hall and piggy bank extras apply on the landing
        /// step too.
        /// </summary>
        private static BKResource GetNoProgressionPassByBonus(MockBoardTraversalConfig traversalConfig, bool isLastStep)
        {
            var building = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);

            BKResource bonus = BKResource.Zero;

            var isBuildingDamaged = building.IsDamaged && building.Level > 0;
            var isTownHallBuilt = BuildingUtils.IsBuiltTownHall(building);

            bool shouldGivePassBonus = !isBuildingDamaged &&
                                       building.OccupiedBy == null &&
                                       !isTownHallBuilt;

            if (shouldGivePassBonus)
            {
                bonus = traversalConfig.LoginSettings.PassBonuses.RegularBuilding;
                if (BuildingUtils.IsHouse(building.Type))
                {
                    bonus += traversalConfig.LoginSettings.PassBonuses.RegularBuilding *
                             traversalConfig.LoginSettings.PassBonuses.UpgradedBuildingFormula * building.Level;
                }
            }

            // This branch does not check damage or occupancy, so a damaged or occupied piggy bank
            // above level 0 still adds its extra. A town hall earns only BaseGoTile, because it
            // was excluded above.
            if (isTownHallBuilt)
            {
                bonus += traversalConfig.LoginSettings.PassBonuses.BaseGoTile;
            }
            else if (building.Type == BuildingType.PiggyBank && building.Level > 0)
            {
                bonus += traversalConfig.LoginSettings.PassBonuses.PiggyBank;
            }


            if (traversalConfig.IsDouble)
            {
                bonus *= traversalConfig.LoginSettings.DoubleBonuses.RegularBuilding;
            }

            return bonus;
        }

        /// <summary>
        /// Two-step lookup: tile index to LinkedBuildingIndex, then LinkedBuildingIndex to the
        /// building.
        /// </summary>
        private static BuildingData GetAttachedBuilding(BoardData boardData, byte currentBoardIndex)
        {
            var currentTile = boardData.Tiles[currentBoardIndex];
            var currentBuildingIndex = currentTile.LinkedBuildingIndex;
            var building = boardData.Buildings[currentBuildingIndex];
            return building;
        }

        /// <summary>
        /// Returns the building's index in Buildings, not the tile index, and that is the value
        /// GetHouseOrderPosition receives.
        /// </summary>
        private static byte GetBuildingIndex(BoardData boardData, byte currentBoardIndex)
        {
            var currentTile = boardData.Tiles[currentBoardIndex];
            var currentBuildingIndex = currentTile.LinkedBuildingIndex;

            return currentBuildingIndex;
        }

        private static BKResource GetPassBy(int buildingLevel, int buildingIndex)
        {
            // The table is fetched again on every call.
            var progressionPassBy = MockLoginSettings.GetProgressionPassByBonuses();

            // Schema is L{0}P{1} = BuildingLevel_PassByIndex
            buildingIndex += 1;
            var key = string.Format(PASSBY_KEY_FORMAT, buildingLevel, buildingIndex);

            BKResource result;
            // The return value is ignored: a key absent from the table leaves result at the
            // default value that TryGetValue assigns, and that default is returned as the bonus.
            progressionPassBy.TryGetValue(key, out result);

            return result;
        }
    }
}
