/*
 * Chooses mingle tile types for a board and returns one RemotePathTileData per tile, in board
 * order. The pools hold the same objects as the returned list, so setting Type on a pooled tile
 * changes the result. Piggy bank and airport tiles get fixed types, and every other tile goes into
 * either a building-action pool or a cash/key pool. One seeded Random draws the building pool into
 * Destroy, Damage and Occupy, adds the tiles it did not draw to the cash/key pool, and then draws
 * that pool into Cash and Key. The same seed, board and settings therefore give the same layout.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using MideRel.Extensions;

namespace BoardKings.Mingleboard {
	public static class MingleBoardUtils {

		public static List<RemotePathTileData> DistributeMingleTiles(BoardData boardData, int distributionRandomSeed, ILoginSettingsData loginSettings) {
			List<PathTileData> tiles = boardData.Tiles;
			List<RemotePathTileData> remoteTiles = new List<RemotePathTileData>(tiles.Count);

			List<RemotePathTileData> buildingTilesPool = new List<RemotePathTileData>();
			List<RemotePathTileData> cashKeyTilesPool = new List<RemotePathTileData>();

			for (byte i = 0; i < tiles.Count; i++) {
				PathTileData tileData = tiles[i];
				RemotePathTileData remoteTile = new RemotePathTileData {
					LinkedBuildingIndex = tileData.LinkedBuildingIndex
				};
				remoteTiles.Add(remoteTile);

				BuildingData building = GetTileBuildingData(boardData, i);

				if (TryApplyBuildingSpecificType(remoteTile, building)) {
					continue;
				}

				if (IsBuildingActionValid(building)) {
					buildingTilesPool.Add(remoteTile);
				} else {
					cashKeyTilesPool.Add(remoteTile);
				}
			}

			// Both distributions share one Random, and the building pool is drawn first, so the
			// Cash and Key picks depend on how many draws the building step used.
			Random randomizer = new Random(distributionRandomSeed);
			List<RemotePathTileData> unusedBuildingTiles = ApplyBuildingTileDistribution(buildingTilesPool, loginSettings, randomizer);

			// An empty building pool gives null here. Otherwise the list holds the undrawn
			// building tiles, which become Cash or Key candidates.
			if (!unusedBuildingTiles.IsNullOrEmpty()) {
				cashKeyTilesPool.AddRange(unusedBuildingTiles);
			}

			ApplyCashKeysDistribution(cashKeyTilesPool, loginSettings, randomizer);

			return remoteTiles;
		}



		/// <summary>
		/// Each draw removes its tiles from the list, so later counts apply to what is left. Damage
		/// and Occupy are both sized from the count after Destroy. Example: 10 tiles with
		/// DestroyTileAmount 1, DamagePercent 0.3 and OccupyPercent 0.2 leave 9 tiles, which give
		/// ceil(2.7)=3 Damage and ceil(1.8)=2 Occupy, and 4 tiles are returned.
		/// </summary>
		private static List<RemotePathTileData> ApplyBuildingTileDistribution(List<RemotePathTileData> buildingActionTiles, ILoginSettingsData loginSettings, Random randomizer) {
			if (buildingActionTiles.IsNullOrEmpty()) {
				return null;
			}

			ApplyRandomRemoteTilesType(buildingActionTiles, MingleTileType.Destroy, loginSettings.RemoteTilesDistribution.DestroyTileAmount, randomizer);

			int tileDamageAmount = (int) Math.Ceiling(buildingActionTiles.Count * loginSettings.RemoteTilesDistribution.DamagePercent);
			int tileOccupyAmount = (int) Math.Ceiling(buildingActionTiles.Count * loginSettings.RemoteTilesDistribution.OccupyPercent);

			ApplyRandomRemoteTilesType(buildingActionTiles, MingleTileType.Damage, tileDamageAmount, randomizer);
			ApplyRandomRemoteTilesType(buildingActionTiles, MingleTileType.Occupy, tileOccupyAmount, randomizer);

			return buildingActionTiles;
		}

		private static void ApplyCashKeysDistribution(List<RemotePathTileData> cashKeyTiles, ILoginSettingsData loginSettings, Random randomizer) {
			if (cashKeyTiles.IsNullOrEmpty()) {
				return;
			}

			// Cash is rounded up and Key takes the rest. Example: 7 tiles with CashPercent 0.4
			// give ceil(2.8)=3 Cash and 4 Key.
			int cashTilesAmount = (int) Math.Ceiling(cashKeyTiles.Count * loginSettings.RemoteTilesDistribution.CashPercent);
			int keyTilesAmount = cashKeyTiles.Count - cashTilesAmount;

			ApplyRandomRemoteTilesType(cashKeyTiles, MingleTileType.Cash, cashTilesAmount, randomizer);
			ApplyRandomRemoteTilesType(cashKeyTiles, MingleTileType.Key, keyTilesAmount, randomizer);
		}

		private static bool TryApplyBuildingSpecificType(RemotePathTileData targetTile, BuildingData building) {
			switch (building.Type) {
				case BuildingType.PiggyBank:
					targetTile.Type = MingleTileType.PiggyBank;
					return true;

				case BuildingType.Airport:
					targetTile.Type = MingleTileType.TrainStation;
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Tiles whose building is unbuilt (level 0), a dependency or special get no building
		/// action, so they go to the cash/key pool.
		/// </summary>
		private static bool IsBuildingActionValid(BuildingData building) {
			if (building.Level == 0
				|| BuildingUtils.IsDependency(building.Type)
				|| BuildingUtils.IsSpecial(building.Type)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Picks count distinct tiles uniformly at random and removes each one from target after
		/// typing it. A count above the list size is clamped, and a count of zero or less does
		/// nothing.
		/// </summary>
		private static void ApplyRandomRemoteTilesType(List<RemotePathTileData> target, MingleTileType remoteType, int count, Random randomizer) {
			if (count <= 0) {
				return;
			}

			if (count > target.Count) {
				count = target.Count;
			}

			for (int i = 0; i < count; i++) {
				int index = randomizer.Next(0, target.Count);
				target[index].Type = remoteType;
				target.RemoveAt(index);
			}
		}

		private static BuildingData GetTileBuildingData(BoardData boardData, int tileIndex) {
			return boardData.Buildings[boardData.Tiles[tileIndex].LinkedBuildingIndex];
		}
	}
}
