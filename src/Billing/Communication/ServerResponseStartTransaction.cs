/*
 * Response type that adds to BaseServerResponse the id of a started transaction.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
	public class ServerResponseStartTransaction : BaseServerResponse
	{
		public string TransactionId { get; set; }
	}
}
