/*
 * The friend list under the JSON data key. The id check matches exactly, skips null entries and is
 * false when the list is missing.
 */
using System.Linq;
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	public class FacebookFriendCollection
	{
		[JsonProperty("data")]
		public FacebookFriend[] Friends;

		public bool ContainsFriendWithId(string friendId)
		{
			return Friends != null && Friends.Any(friend => friend != null && friend.ScopedId == friendId);
		}
	}
}
