/*
 * Three resource bonuses and a float formula value; LoginSettingsData holds three of these, for
 * pass, land and double bonuses.
 */
using BoardKings.Economy;

namespace BoardKings.LoginSettings
{
	public class Bonuses
	{
		public BKResource BaseGoTile { get; set; }
		public BKResource RegularBuilding { get; set; }
		public BKResource PiggyBank { get; set; }
		public float UpgradedBuildingFormula { get; set; }
	}
}
