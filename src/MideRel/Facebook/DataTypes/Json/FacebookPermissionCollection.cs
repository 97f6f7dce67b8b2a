/*
 * The permission list under the JSON data key, one entry per permission.
 */
using MideRel.Facebook.DataTypes.Permissions;
using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json
{
	public class FacebookPermissionCollection
	{
		[JsonProperty("data")]
		public FacebookPermission[] Permissions;
	}
}
