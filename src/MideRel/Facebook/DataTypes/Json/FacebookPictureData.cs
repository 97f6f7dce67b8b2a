/*
 * Picture details read from JSON: url, silhouette flag, width and height.
 */
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	public class FacebookPictureData
	{
		[JsonProperty("url")]
		public string Url;

		[JsonProperty("is_silhouette")]
		public bool IsSilhouette;

		[JsonProperty("width")]
		public int Width;

		[JsonProperty("height")]
		public int Height;
	}
}
