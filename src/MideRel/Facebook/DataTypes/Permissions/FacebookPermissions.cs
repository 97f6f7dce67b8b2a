/*
 * Maps each permission to its request text and tells publish permissions from read permissions.
 */
using System.Collections.Generic;

namespace MideRel.Facebook.DataTypes.Permissions
{
	public static class FacebookPermissions
	{
		/// <summary>
		/// The texts match the enum member names. An enum member added without an entry here makes
		/// indexing with it throw KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<FacebookPermissionName, string> PermissionNameToPermissionNameString = new Dictionary<FacebookPermissionName, string>
		{
			{ FacebookPermissionName.public_profile, "public_profile" },
			{ FacebookPermissionName.email, "email" },
			{ FacebookPermissionName.user_friends, "user_friends" },
			{ FacebookPermissionName.user_location, "user_location" },
			{ FacebookPermissionName.publish_actions, "publish_actions" }
		};

		/// <summary>
		/// Only publish_actions counts as a publish permission.
		/// </summary>
		public static bool IsPublishPermission(FacebookPermissionName permissionName)
		{
			return permissionName == FacebookPermissionName.publish_actions;
		}
	}
}
