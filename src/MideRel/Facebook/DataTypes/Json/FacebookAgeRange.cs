/*
 * A user's age range read from JSON, with both bounds kept as strings.
 */
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	public class FacebookAgeRange
	{
		[JsonProperty("min")]
		public string Min;

		[JsonProperty("max")]
		public string Max;
	}
}
