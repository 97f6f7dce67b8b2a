/*
 * Response type that adds to BaseServerResponse the current resources, the change in resources and
 * the player state flags.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Billing.Communication
{
	public class ServerResponseValidate : BaseServerResponse
	{
		public BKResource CurrentResources { get; set; }
		public BKResource DeltaResources { get; set; }
		public PlayerStateFlags StateFlags { get; set; }
	}
}
