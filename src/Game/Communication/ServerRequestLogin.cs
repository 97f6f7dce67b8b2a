/*
 * Login payload of device, third-party and Facebook ids, tokens, country, platform, game version,
 * operating system and IDFA, plus nullable tutorial, avatar and name values that stay null when
 * unset. FBBusinessToken is a field, not a property.
 */
namespace BoardKings.Game.Communication
{
	public class ServerRequestLogin
	{
		public string UDID { get; set; } //Unique Device Identifier
		public string TPID { get; set; } //Third Party Id like: apple, gameloft .etc 
		public string FBID { get; set; }

		public string AccessToken { get; set; }
		public string FBBusinessToken;

		public string CountryCode { get; set; }
		public string DeviceToken { get; set; }

        public PlatformType Platform { get; set; }
        public string GameVersion { get; set; }

		public bool? EndTutorial { get; set; }

		public int? AvatarIndex { get; set; }

		public string Name { get; set; }

	    public string OperatingSystem { get; set; }

	    public string IDFA { get; set; }
	}
}
