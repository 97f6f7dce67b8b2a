/*
 * Mayor mission states, from disabled through three payment modes to done.
 */
namespace BoardKings.MissionPanel.Mayor
{
	public enum MayorMissionState
	{
		Disabled,
		BuyWithGems,
		BuyWithCoins,
		BuyWithGemFiller,
		Done
	}
}
