/*
 * Response type for cancelling a transaction, adding no fields to BaseServerResponse.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{ 
	public class ServerResponseCancelTransaction : BaseServerResponse 
	{		
	}
}
