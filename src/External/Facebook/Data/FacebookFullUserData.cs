/*
 * Full profile payload from the Graph API: the playing-user fields plus permissions, friends who
 * play and invitable friends, each bound to its JSON key.
 */
using MideRel.Facebook.DataTypes.Json;
using Newtonsoft.Json;

namespace BoardKings.External.Facebook.Data
{
	public class FacebookFullUserData : FacebookPlayingUserData
	{
		[JsonProperty(PropertyName = "permissions")]
		public FacebookPermissionCollection UserPermissions;

		[JsonProperty(PropertyName = "friends")]
		public FacebookFriendCollection PlayingFriends;

		[JsonProperty(PropertyName = "invitable_friends")]
		public FacebookFriendCollection InvitableFriends;

		public bool IsFriendWith(string friendId)
		{
			// Like CanInviteToPlay, this guards a null friends collection.
			return PlayingFriends != null && PlayingFriends.ContainsFriendWithId(friendId);
		}

		/// <summary>
		/// Returns false when no invitable_friends came back; the full-user-data request string in
		/// FacebookConsts does not ask for that field.
		/// </summary>
		public bool CanInviteToPlay(string friendId)
		{
			if (InvitableFriends == null)
			{
				return false;
			}
			return InvitableFriends.ContainsFriendWithId(friendId);
		}
	}
}
