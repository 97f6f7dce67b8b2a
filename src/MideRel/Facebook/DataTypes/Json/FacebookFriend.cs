/*
 * One friend entry from JSON: the id (as ScopedId), the name and the nested picture.
 */
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	public class FacebookFriend
	{
		[JsonProperty("id")]
		public string ScopedId;

		[JsonProperty("name")]
		public string Name;

		[JsonProperty("picture")]
		public FacebookPicture PictureData;
	}
}
