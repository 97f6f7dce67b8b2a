/*
 * Collects login inputs: the device id required by the constructor plus optional third-party,
 * Facebook, push-token, avatar, name and country values. Platform is not stored; each read asks
 * TargetPlatformHelper for the current deployment platform.
 */
using MideRel.Utils;

namespace BoardKings.Game.Communication
{
	public class RequestLoginData
	{
		public string UDID; //Unique Device Identifier
		public string TPID; //Third Party Id like: apple, gameloft .etc 
		public string FBID;
		public string FBAccessToken;
		public string FBBusinessToken;
		public string PushNotificationsToken;
		public int? SelectedAvatarId;
		public string Name;

		public string CountryCode { get; set; }

		public TargetPlatformType Platform
		{
			get
			{
				return TargetPlatformHelper.CurrentDeploymentPlatform;
			}
		}

		public RequestLoginData(string udid)
		{
			UDID = udid;
		}

		public override string ToString()
		{
			return "UDID:" + UDID + "TPID:" + TPID + " FBID:" + FBID + " FBAccessToken:" + FBAccessToken;
		}
	}
}
