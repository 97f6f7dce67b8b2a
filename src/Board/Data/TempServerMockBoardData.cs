/*
 * Generates board data from fixed tables. GenerateBoardData starts a BoardData with set stats and
 * applies the fixed expansions in BoardIds order up to the requested board, or a single square
 * board built from the id; ExpandBoard applies just the next expansion to a player's stored board.
 * ApplyExpansion resizes the tile list, appends or replaces buildings, links each tile to a
 * building index and turns tiles on a None building into random risk tiles, then may assign
 * districts and minigame tiles. Building indices in the maps count across every expansion applied
 * so far.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Building;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Path.Data;
using BoardKings.Player.Remote;

using MideRel.Extensions;

namespace BoardKings.Board.Data
{
    public static class TempServerMockBoardData
    {
        private const byte START_NUMBER_OF_BUNNIES = 3;
        private const byte BUILDING_SKIN_ID_2X2 = 10;
        private const int DEFAULT_BUILDING_LEVEL = 0;
        /// <summary>
        /// Used instead of the default level for special buildings added by ExpandBoard.
        /// </summary>
        private const int SPECIAL_DEFAULT_BUILDING_LEVEL = 1;
        /// <summary>
        /// Random skin variations span 0 to 9, so 10 stays free to mark the 2x2 skin.
        /// </summary>
        private const int BUILDING_VARIATIONS = 10;
        public const int TUTORIAL_LAYOUT_PIGGY_TILE = 3;
        /// <summary>
        /// GenerateBoardData builds this id as the Batel board but keeps it as LayoutId;
        /// ExpandBoard returns null for it because it isn't in BoardIds.
        /// </summary>
        public const string TUTORIAL_LAYOUT_ID = "Batel_01";
        public const int NUMBER_OF_MINIGAME_TILES = 2;
        /// <summary>
        /// Ids ending with this and starting with a tile count, such as "16TilesSquare", become
        /// generated square boards.
        /// </summary>
        public const string SQUARE_BOARD_ID_SUFFIX = "TilesSquare";

        /// <summary>
        /// Order matters: GetNextBoardId and GenerateBoardData walk boards in this sequence, and
        /// each id needs a BoardExpansions entry or ExpandBoard's First call throws.
        /// </summary>
        public static readonly string[] BoardIds =
        {
            "Batel",
            "City1",
            "City2",
            "City3"
        };

        /// <summary>
        /// Pool from which risk tiles, those linked to a None building, draw their RiskType.
        /// </summary>
        public static readonly List<RiskType> RiskTypes = new List<RiskType>(new[] {
            RiskType.Chances,
            RiskType.Jail,
            RiskType.Airplane,
            RiskType.Barrier,
            RiskType.Stars,
            RiskType.Gems,
            RiskType.Gift,
            RiskType.Trap,
    });

        /// <summary>
        /// Each TileToBuildingMap entry is a building index for the tile at that position, counted
        /// across the buildings added so far. For example, on "City1" the value 8 points at the
        /// second City1 building, since "Batel" already added seven (indices 0 to 6).
        /// </summary>
        public static readonly TempBoardExpansion[] BoardExpansions =
            {
                new TempBoardExpansion(
                    "Batel",
                    17,
                    new[]
                    {
                        BuildingType.TownHall,
                        BuildingType.PiggyBank,
                        BuildingType.Police,
                        BuildingType.Airport,
                        BuildingType.Gatcha,
                        BuildingType.Regular,
                        BuildingType.None
                    },
                    new byte[]
                    {
                        0, 0, 0, 0,
                        1,
                        2,
                        3, 3, 3,
                        4, 4, 4,
                        5,
                        6, 6, 6, 6
                    }),
            new TempBoardExpansion(
                "City1",
                18,
                new[]
                {
                    BuildingType.Park,
                    BuildingType.Work5,
                    BuildingType.Condo4,
                    BuildingType.Condo9,
                    BuildingType.Park2x2_V2
                },
                new byte[]
                {
                    0, 0, 0, 0,
                    1, 2,
                    3,
                    4, 4, 4,
                    5, 6, 6,
                    7, 7, 7,
                    8
                }),
            new TempBoardExpansion(
                "City2",
                17,
                new[]
                {
                    BuildingType.Babel,
                    BuildingType.GasStation2x2_V2,
                    BuildingType.Condo3,
                    BuildingType.Work13,
                    BuildingType.Condo1
                },
                new byte[]
                {
                    0,
                    1, 1, 1,
                    2,
                    3,
                    4, 4, 4,
                    5, 5, 5,
                    6,
                    7, 7, 7,
                }),
            new TempBoardExpansion(
                "City3",
                21,
                new[]
                {
                    BuildingType.SkatePark,
                    BuildingType.Heli2x2_V4,
                    BuildingType.Condo5_BayView,
                    BuildingType.Work1,
                    BuildingType.TrainStation
                },
                new byte[]
                {
                    //First corner
                    1, 1, 1, 1,
                    0, 0, 0,
                    //Second corner
                    2,
                    3, 3, 3, 3,
                    //Third corner
                    4, 4,
                    //Fourth corner
                    5, 5, 5, 5, 5, 5,
                    //Train lines
                    21
                })
        };

        /// <summary>
        /// Linear search: "City2" gives "City3", while the last id or an unknown one falls through
        /// to null.
        /// </summary>
        public static string GetNextBoardId(string boardId)
        {
            for (var i = 0; i < BoardIds.Length; i++)
            {
                if (BoardIds[i] == boardId)
                {
                    var nextIndex = i + 1;
                    if (nextIndex < BoardIds.Length)
                    {
                        return BoardIds[nextIndex];
                    }
                }
            }

            return null;
        }

		/// <summary>
		/// Returns null for an unknown id. Otherwise it applies expansions in order and returns as
		/// soon as the requested one is applied. A square board ("20TilesSquare") has no layout id.
		/// </summary>
		public static BoardData GenerateBoardData(string boardId, bool hasMinigame = false)
		{
		    var squareBoard = GetSquareBoardExpansion(boardId);
		    // The tutorial's layout is the Batel board.
		    var expansionId = boardId == TUTORIAL_LAYOUT_ID ? "Batel" : boardId;
		    // Accepted ids are the known boards, the tutorial id and well-formed square ids.
		    if (BoardIds.Contains(expansionId) == false && squareBoard == null)
		    {
                return null;
            }

			// Starting stats shared by every generated board; square boards get no LayoutId.
			var boardData = new BoardData
			{
				NumberOfBunnies = START_NUMBER_OF_BUNNIES,
				TownHallGemsCapacity = 1,
				CopCapacity = 1,
				PiggyBankLandCoinsCapacity = 500,
				Level = 1,
				TargetLevel = 1,
				PLevel = 0,
				LayoutId = squareBoard == null ? boardId : null,
			};

			if (squareBoard != null)
			{
				ApplyExpansion(boardData, squareBoard, hasMinigame: hasMinigame);
				return boardData;
			}

            // Expansions stack: for "City2", Batel, City1 and City2 are applied in turn, so
            // buildings take indices 0-6, 7-11 and 12-16, and the tile list goes to 17, then 18,
            // then is trimmed back to 17.
            foreach (var expansion in BoardExpansions)
            {
                ApplyExpansion(boardData, expansion, hasMinigame: hasMinigame);
                if (expansionId == expansion.BoardId)
                {
                    return boardData;
                }
            }

            boardData.Players = new List<RemotePlayerData>
            {
                new RemotePlayerData
                {
                    CurrentTile = 4,
                    PublicPlayerId = "mockplayer",
                    Avatar = 0,
                    FacebookId = "ASDDSADAS",
                    Name = "Sam",
                    Score = 232,
                },
            };

            return boardData;
        }

		/// <summary>
		/// Replaces one building on the clone with a fresh one of the same type at level 0 to 4
		/// (Range's int maximum is exclusive), so a 2x2 building drops back to one tile and a
		/// random skin. Needs at least one building.
		/// </summary>
		public static BoardData RandomizeSingleBuilding(BoardData originalData)
		{
			var clone = originalData.Clone();
			//Change a random building
			var i = UnityEngine.Random.Range(0, clone.Buildings.Count);
			var currType = clone.Buildings[i].Type;
			clone.Buildings[i] = GenerateBuildingData(currType, (byte)UnityEngine.Random.Range(0,5));

			return clone;
		}

        /// <summary>
        /// Grows the player's stored board by exactly one expansion in place, appending only that
        /// expansion's buildings so the global indices continue. Returns null for the tutorial id,
        /// square boards (null LayoutId), unknown ids and the last board.
        /// </summary>
        public static BoardData ExpandBoard(MockServerPlayerData playerData)
        {
            var boardData = playerData.BoardData;
            var boardId = boardData.LayoutId;
            if (BoardIds.Contains(boardId) == false)
            {
                return null;
            }

            var nextLayout = GetNextBoardId(boardId);
            if (nextLayout == null)
            {
                return null;
            }

            var nextExpansion = BoardExpansions.First(data => data.BoardId == nextLayout);
            // isExpansion makes new special buildings start at level 1; no minigame tiles are
            // assigned here.
            ApplyExpansion(boardData, nextExpansion, true);

            playerData.HasExpansionQuests = true;
            boardData.LayoutId = nextLayout;
            playerData.SetBoardData(boardData);

            return boardData;
        }

        /// <summary>
        /// A board named after its tile count, e.g. "16TilesSquare": a dependency building on each
        /// corner, a risk tile in the middle of each side but the last (the vending machine's) and
        /// houses between, one building a tile.
        /// </summary>
        private static TempBoardExpansion GetSquareBoardExpansion(string boardId)
        {
            int tiles;
            // The count must be 8 to 255 and divisible by 4, so each of the four sides has at
            // least two tiles and every tile index fits the byte map.
            if (boardId == null || !boardId.EndsWith(SQUARE_BOARD_ID_SUFFIX)
                || !int.TryParse(boardId.Substring(0, boardId.Length - SQUARE_BOARD_ID_SUFFIX.Length), out tiles)
                || tiles < 8 || tiles > 255 || tiles % 4 != 0)
            {
                return null;
            }

            // Example: "16TilesSquare" gives side 4, so tiles 0, 4, 8 and 12 are TownHall,
            // PiggyBank, Police and Airport, tiles 2, 6 and 10 are None, tile 14 is Gatcha and the
            // rest are Regular. With 8 tiles (side 2) no Regular tiles remain.
            var side = tiles / 4;
            var corners = new[] { BuildingType.TownHall, BuildingType.PiggyBank, BuildingType.Police, BuildingType.Airport };
            var buildings = Enumerable.Range(0, tiles).Select(i => i % side == 0 ? corners[i / side]
                : i % side == side / 2 ? (i / side == 3 ? BuildingType.Gatcha : BuildingType.None) : BuildingType.Regular).ToArray();
            // Tile i links to building i, which holds because GenerateBoardData applies a square
            // board as its only expansion.
            return new TempBoardExpansion(boardId, tiles, buildings, Enumerable.Range(0, tiles).Select(i => (byte)i).ToArray())
            {
                HasDistricts = true
            };
        }

        private static void ApplyExpansion(BoardData boardData, TempBoardExpansion boardExpansion, bool isExpansion = false,
            bool hasMinigame = false)
        {
		    
            // Resizes Tiles to the expansion's count: 17 tiles with a target of 18 gains one new
            // tile, while 18 with a target of 17 loses the last one.
            var tilesToAdd = boardExpansion.NumberOfTiles - boardData.Tiles.Count;
            if (tilesToAdd > 0)
            {
                for (int i = 0; i < tilesToAdd; i++)
                {
                    boardData.Tiles.Add(new PathTileData());
                }
            }
            else if (tilesToAdd < 0)
            {
                boardData.Tiles.RemoveRange(boardData.Tiles.Count + tilesToAdd, -tilesToAdd);
            }

            var buildings = boardExpansion.AddedBuildings;
            // An override replaces the whole building list, so map indices then count from zero
            // within it.
            if (boardExpansion.OverrideBuildings != null)
            {
                boardData.Buildings.Clear();
                buildings = boardExpansion.OverrideBuildings;
            }

		    AddBuildings(boardData, buildings, isExpansion, boardExpansion.MinBuildingLevel);

            var eligibleLayoutGameTiles = new List<PathTileData>();
            // Only the first TileToBuildingMap.Length tiles are relinked; the map can't be longer
            // than Tiles, and each value must be a valid building index.
            for (int i = 0; i < boardExpansion.TileToBuildingMap.Length; i++)
            {
                var pathTileData = boardData.Tiles[i];
                var buildingId = boardExpansion.TileToBuildingMap[i];
                pathTileData.LinkedBuildingIndex = buildingId;

                // Tiles on a None building become risk tiles and the only candidates for
                // minigames.
                if (boardData.Buildings[buildingId].Type == BuildingType.None)
                {
                    pathTileData.RiskType = RiskTypes.GetRandom();
                    eligibleLayoutGameTiles.Add(pathTileData);
                }

                if (boardExpansion.Is2x2BuildingTile(i))
                {
                    var building = boardData.Buildings[buildingId];
                    building.SkinVariation = BUILDING_VARIATIONS; //use the 2x2 variation
                    building.NumberOfTiles = 2;
					if (building.Level <= 0)
					{
						building.Level = 0;
					}
                }
            }

            if (boardExpansion.HasDistricts)
            {
                CalculateDistrictsFromBoard(boardData);
            }

            // Each call with hasMinigame marks two more tiles among this expansion's risk tiles;
            // flags set by earlier expansions aren't cleared here.
            if (hasMinigame)
		    {
			    SetLayoutGameTiles(eligibleLayoutGameTiles);
		    }
        }

        /// <summary>
        /// Level is minLevel when given, else 0; during an expansion a special type gets level 1
        /// regardless of minLevel.
        /// </summary>
        private static void AddBuildings(BoardData boardData, BuildingType[] buildingsToAdd, bool isExpansion, byte? minLevel = null)
        {
            foreach (var type in buildingsToAdd)
            {
                var level = minLevel.HasValue ? minLevel.Value : (byte)DEFAULT_BUILDING_LEVEL;
                if (isExpansion && type.IsSpecial())
                {
                    level = SPECIAL_DEFAULT_BUILDING_LEVEL;
                }

                AddBuildingData(boardData, type, level);
            }
        }

        /// <summary>
        /// Walks tiles in order, carrying the current district from TownHall; a tile linked to a
        /// dependency building switches it, and that tile joins the new district. Tiles before the
        /// first switch stay TownHall.
        /// </summary>
        private static void CalculateDistrictsFromBoard(BoardData boardData)
        {
            var currDistrict = DistrictType.TownHall;

            for (int i = 0; i < boardData.Tiles.Count; i++)
            {
                BuildingData building;
                var tileData = boardData.Tiles[i];
                building = boardData.Buildings[tileData.LinkedBuildingIndex];

                if (building.Type.IsDependency())
                {
                    currDistrict = GetNextDistrictType(building.Type);
                }
                tileData.District = currDistrict;
            }
        }

        /// <summary>
        /// An Airport starts the Train district; TownHall and any unlisted type fall back to
        /// TownHall.
        /// </summary>
        private static DistrictType GetNextDistrictType(BuildingType type)
        {
            switch (type)
            {
                case BuildingType.Police:
                    return DistrictType.Police;
                case BuildingType.PiggyBank:
                    return DistrictType.Piggy;
                case BuildingType.Airport:
                    return DistrictType.Train;
                case BuildingType.TownHall:
                case BuildingType.Gatcha://doesn't happen really
                default:
                    return DistrictType.TownHall;
            }
        }

        /// <summary>
        /// Every new building starts one tile wide; non-dependency types get a random skin from 0
        /// to 9, while dependencies keep the default skin.
        /// </summary>
        private static BuildingData GenerateBuildingData(BuildingType buildingType, byte level = DEFAULT_BUILDING_LEVEL)
        {
            var buildingData = new BuildingData
            {
                Type = buildingType,
                NumberOfTiles = 1,
                Level = level
            };

            if (buildingType.IsDependency() == false)
            {
                buildingData.SkinVariation = (byte)UnityEngine.Random.Range(0, BUILDING_VARIATIONS);
            }

            return buildingData;
        }

        private static BuildingData AddBuildingData(BoardData boardData, BuildingType buildingType, byte level = DEFAULT_BUILDING_LEVEL)
        {
            var buildingData = GenerateBuildingData(buildingType, level);
            boardData.Buildings.Add(buildingData);
            return buildingData;
        }

        /// <summary>
        /// Removing each pick keeps the same tile from being chosen twice, so the list needs at
        /// least NUMBER_OF_MINIGAME_TILES entries.
        /// </summary>
        private static void SetLayoutGameTiles(List<PathTileData> eligibleLayoutGameTiles)
        {
            for (int i = 0; i < NUMBER_OF_MINIGAME_TILES; i++)
            {
                var index = UnityEngine.Random.Range(0, eligibleLayoutGameTiles.Count);
                eligibleLayoutGameTiles[index].HasMiniGame = true;
                eligibleLayoutGameTiles.RemoveAt(index);
            }
        }
    }
}
