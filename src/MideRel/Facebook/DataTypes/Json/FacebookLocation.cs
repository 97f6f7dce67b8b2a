/*
 * A location page read from JSON, with the address parts nested in LocationData. Any key absent
 * from the JSON leaves its field null.
 */
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	/// <summary>
	/// The user's location page ({"id", "name", "location": {country_code, country, city, ...}}).
	/// </summary>
	public class FacebookLocation
	{
		[JsonProperty("id")]
		public string Id;

		[JsonProperty("name")]
		public string Name;

		[JsonProperty("location")]
		public FacebookLocationData LocationData;

		/// <summary>
		/// A separate class because the address parts arrive inside the location object, not beside
		/// id and name.
		/// </summary>
		public class FacebookLocationData
		{
			[JsonProperty("country_code")]
			public string CountryCode;

			[JsonProperty("country")]
			public string Country;

			[JsonProperty("city")]
			public string City;

			[JsonProperty("state")]
			public string State;

			[JsonProperty("region")]
			public string Region;
		}
	}
}
