/*
 * Server request for Twitter share rewards; it adds nothing to its base class.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Twitter.Communication 
{
	public class ServerRequestTwitterRewards : BaseServerResourceRequest 
	{
		public ServerRequestTwitterRewards()
		{
			
		}
	}
}
