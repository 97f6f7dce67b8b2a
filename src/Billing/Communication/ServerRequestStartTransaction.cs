/*
 * Request type that adds to BaseServerRequest the in-app item to purchase.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
	public class ServerRequestStartTransaction : BaseServerRequest
	{
		public string InAppItemToPurchase { get; set; }		
	}
}
