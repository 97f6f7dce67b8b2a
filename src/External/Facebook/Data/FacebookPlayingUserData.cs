/*
 * Newtonsoft.Json mapping of a user's Graph profile fields; any key missing from the response
 * leaves its member null.
 */
using MideRel.Facebook.DataTypes.Json;
using Newtonsoft.Json;

namespace BoardKings.External.Facebook.Data
{
	public class FacebookPlayingUserData
	{
		[JsonProperty("birthday")]
		public string Birthday;

		[JsonProperty("email")]
		public string Email;

		[JsonProperty("first_name")]
		public string FirstName;

		[JsonProperty("gender")]
		public string Gender;

		[JsonProperty("last_name")]
		public string LastName;

		[JsonProperty(PropertyName = "location")]
		public FacebookLocation Location;

		[JsonProperty(PropertyName = "age_range")]
		public FacebookAgeRange AgeRangeData;

		[JsonProperty("third_party_id")]
		public string ThirdPartyId;

		[JsonProperty(PropertyName = "token_for_business")]
		public string BusinessToken;

		/// <summary>
		/// Bound to the JSON id; BKFacebookService saves this value and uses it as each friend's
		/// FacebookId.
		/// </summary>
		[JsonProperty(PropertyName = "id")]
		public string ScopedId { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "picture")]
		public FacebookPicture PictureData { get; set; }

		/// <summary>
		/// Leaves out Location, AgeRangeData and BusinessToken.
		/// </summary>
		public override string ToString()
		{
			return $"ID: {ScopedId} Name: {Name} Birthday: {Birthday} Email: {Email} FirstName: {FirstName} LastName: {LastName} Gender: {Gender} ThirdPartyId: {ThirdPartyId} Picture: {PictureData}";
		}
	}
}
