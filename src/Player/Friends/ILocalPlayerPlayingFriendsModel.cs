/*
 * Keeps the local player's friends: look up by public player id, update, clear, list all, and test
 * membership.
 */
using System.Collections.Generic;


namespace BoardKings.Player.Friends
{
	public interface ILocalPlayerPlayingFriendsModel
	{
		int FriendCount { get; }

		bool TryGetByPublicPlayerId (string publicPlayerId, out BasePlayer friendBasePlayer);

        void UpdateFriend(BasePlayer friend);

        void ClearFriends();

		ICollection<BasePlayer> GetFriendsCollection ();

		bool IsFriend (BasePlayer player);
	}
}
