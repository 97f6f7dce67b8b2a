/*
 * One permission entry from JSON. Newtonsoft reads the permission text into FacebookPermissionName
 * by member name, so a name the enum lacks fails the read.
 */
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Permissions
{
	/// <summary>
	/// One entry of the user's permission list ({"permission": name, "status": granted/declined}).
	/// </summary>
	public class FacebookPermission
	{
		public const string STATUS_GRANTED = "granted";
		public const string STATUS_DECLINED = "declined";

		/// <summary>
		/// Parameterless constructor so the JSON reader can create instances.
		/// </summary>
		public FacebookPermission()
		{
		}

		public FacebookPermission(FacebookPermissionName permissionName, string status)
		{
			PermissionName = permissionName;
			Status = status;
		}

		[JsonProperty("permission")]
		public FacebookPermissionName PermissionName { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		/// <summary>
		/// Kept out of written JSON. Any status other than exactly granted, null included, counts
		/// as not granted.
		/// </summary>
		[JsonIgnore]
		public bool IsGranted
		{
			get { return Status == STATUS_GRANTED; }
		}
	}
}
