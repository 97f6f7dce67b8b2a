/*
 * Vending machine settings. LoginSettingsModel uses RefreshIntervalInSeconds as the period for the
 * next-refresh countdown.
 */
using BoardKings.Themes.ContentData;

namespace BoardKings.LoginSettings
{
	public class VendingMachineSettings
	{
		public byte ItemsPerSkin { get; set; }
		public byte ItemsToUnlockSkin { get; set; }
		public int RefreshIntervalInSeconds { get; set; }
		public BoardKings.Themes.ContentData.Themes Themes { get; set; }
		public int MinScoreToUnlockVendingMachine { get; set; }
	}
}
