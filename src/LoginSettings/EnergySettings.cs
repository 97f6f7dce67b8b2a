/*
 * Energy refill settings. LoginSettingsModel.GetTimeToNextFullRolls divides
 * EnergyRefillDurationInSeconds by EnergyRefillAmount to get seconds per energy unit.
 */
namespace BoardKings.LoginSettings
{
	public class EnergySettings
	{
		public int EnergyRefillAmount { get; set; }
		public int EnergyRefillDurationInSeconds { get; set; }
		public int ExtraEnergyDelta { get; set; }
		public bool SuperRefillAmountActive { get; set; }
		public bool SuperRefillDurationActive { get; set; }
		public bool SuperEnergyBaseActive { get; set; }
	}
}
