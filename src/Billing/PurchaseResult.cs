/*
 * Plain data holder for a purchase: transaction id, updated and added resources, and the new
 * player state.
 */
using BoardKings.Economy;
using BoardKings.Player;

namespace BoardKings.Billing
{
	public class PurchaseResult
	{
		public string TransactionId { get; set; }
		public BKResource UpdatedCurrentResources { get; set; }
		public BKResource AddedResources { get; set; }
		public PlayerStateFlags NewPlayerState { get; set; }
	}
}
