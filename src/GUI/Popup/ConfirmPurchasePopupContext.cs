/*
 * Confirm popup context that adds the text, gem price and analytics name a purchase confirmation
 * uses, and keeps the inherited bool promise.
 */
namespace BoardKings.GUI.Popup
{
	public class ConfirmPurchasePopupContext : ConfirmPopupContext
	{
		public string ConfirmPopupMainText { get; set; }
		public int ConfirmPopupGemPrice { get; set; }
		public string ConfirmPopupAnalyticsName { get; set; }
	}
}
