/*
 * Settings for a tile's upgrade indicator, plus static rules that derive fill amount, indicator
 * kind and highlighting from building and board levels.
 */
using UnityEngine;

namespace BoardKings.Path {

	using Building;

	public struct TileUpgradeIndicatorState {
		public enum IndicatorType { 
			None, 
			Standard, 
			Cornered,
			Dotted,
		}

		public IndicatorType Type;
		public bool IsHighlighted;
		public Color HighlightColor;
		public Color UnlitColor;
		public float Fill;
		public bool Hidden;

		// helpers
		public static float CalculateFill(int buildingLevel, int wantedLevel, bool isSpecial) {
			// The division uses wantedLevel - 1, so fill is full one level early: level 2 of 5
			// gives 2/4 = 0.5 and level 4 of 5 gives 1. Level 0 gives 0 unless the wanted level is
			// 1, and special or reached levels always give 1.
			float result = 0;
			if (buildingLevel == 0) {
				result = 0;
			}
			else if (wantedLevel > 1) {
				result = (float)buildingLevel / (float)(wantedLevel - 1);
			}

			if (isSpecial || (buildingLevel >= wantedLevel) || ((buildingLevel == 0) && (wantedLevel == 1))) {
				result = 1f;
			}

			return result;
		}

		public static IndicatorType GetIndicatorType(bool isCornered, bool isDamaged, bool isOccupied, bool isDestroyed) {
			// Checked in priority order: cornered first, then occupied or damaged-but-standing
			// gives dotted, and destroyed gives none; for example, occupied and destroyed together
			// still gives dotted.
			if (isCornered) {
				return IndicatorType.Cornered;
			}
			else if (isOccupied || (isDamaged && !isDestroyed)) {
				return IndicatorType.Dotted;
			}
			else if (isDestroyed) {
				return IndicatorType.None;
			}

			return IndicatorType.Standard;
		}

		public static bool CalculateHighlightedState(BuildingType buildingType, bool buildingIsDamaged, int buildingLevel, int boardLevel) {
			bool boardTileLevelMatchesAndNotDamaged = ((buildingLevel == boardLevel) && !buildingIsDamaged);

			// Special and dependency buildings are always highlighted, while others are
			// highlighted only when undamaged and at the board level.
			if (buildingType.IsSpecial() || buildingType.IsDependency()) {
				boardTileLevelMatchesAndNotDamaged = true;
			}

			return boardTileLevelMatchesAndNotDamaged;
		}
	}

}
