/*
 * A list of friend invite prizes. Each prize has an id, a prize type, a resource amount, an
 * associated player and that player's invite role.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Player;

namespace BoardKings.LoginSettings
{
	public class FriendshipPrizeData
	{
		public List<FriendInvitePrize> Prizes { get; set; }
	}

	/// <summary>
	/// Each entry carries its own player and role, so one list can hold prizes for different
	/// players.
	/// </summary>
	public class FriendInvitePrize
	{
		public string Id { get; set; }
		public FriendInvitePrizeType Type { get; set; }
		public BKResource Prize { get; set; }
		public BasePlayer Player { get; set; }
		public FriendInviteRole RoleOfPlayer { get; set; }
	}
}
