/*
 * Server response for Twitter share rewards; it adds nothing to its base.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Twitter.Communication 
{
	public class ServerResponseTwitterRewards : BaseServerPlayerResourceResponse
	{
		public ServerResponseTwitterRewards()
		{
			
		}
	}
}
