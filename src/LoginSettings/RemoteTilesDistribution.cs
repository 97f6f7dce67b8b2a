/*
 * Percentages for damage, occupy, cash, keys and premium outcomes, plus a destroy tile count; it
 * has no logic.
 */
namespace BoardKings.LoginSettings
{
	public class RemoteTilesDistribution
	{
		public RemoteTilesDistribution()
		{
		}

		public int DestroyTileAmount { get; set; }
		public float DamagePercent { get; set; }
		public float OccupyPercent { get; set; }
		public float CashPercent { get; set; }
		public float KeysPercent { get; set; }
		public float PremiumPercent { get; set; }
	}
}
