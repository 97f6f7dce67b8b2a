/*
 * A picture wrapper under data. ToString gives the url, or none when data is missing.
 */
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	public class FacebookPicture
	{
		[JsonProperty("data")]
		public FacebookPictureData Data;

		public override string ToString()
		{
			return Data == null ? "none" : Data.Url;
		}
	}
}
