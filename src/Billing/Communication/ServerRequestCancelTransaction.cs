/*
 * Request type that adds to BaseServerRequest the id of the transaction to cancel.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
	public class ServerRequestCancelTransaction : BaseServerRequest
	{		
		public string TransactionId { get; set; } 
	}
}
