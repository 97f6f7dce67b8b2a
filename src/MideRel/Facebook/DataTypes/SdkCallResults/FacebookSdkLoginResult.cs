/*
 * Wraps a login outcome. The constructor turns the declined permission strings into
 * FacebookPermission entries marked STATUS_DECLINED, and CreateCanceled builds the canceled form
 * with no token. IsValid needs a token whose token string is not empty.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Facebook.DataTypes.Permissions;

namespace MideRel.Facebook.DataTypes.SdkCallResults
{
	/// <summary>
	/// Outcome of a login: the token (null when canceled) and the permissions the user declined.
	/// </summary>
	public class FacebookSdkLoginResult
	{
		public FacebookSdkLoginResult(AccessToken accessToken, string[] declinedPermissions = null)
		{
			AccessToken = accessToken;
			DeclinedPermissions = new List<FacebookPermission>();
			if (declinedPermissions != null)
			{
				foreach (var name in declinedPermissions)
				{
					FacebookPermissionName permissionName;
					// Strings that do not parse as a FacebookPermissionName are skipped without
					// notice, and parsing by member name is case-sensitive, so a name that differs
					// from a member only in case is dropped.
					if (Enum.TryParse(name, out permissionName))
					{
						DeclinedPermissions.Add(new FacebookPermission(permissionName, FacebookPermission.STATUS_DECLINED));
					}
				}
			}
		}

		public static FacebookSdkLoginResult CreateCanceled()
		{
			// Canceled is set through the object initializer and the token is null, so a canceled
			// result also has IsValid false and no declined permissions.
			return new FacebookSdkLoginResult(null) { Canceled = true };
		}

		public AccessToken AccessToken { get; private set; }
		public bool Canceled { get; private set; }
		public IList<FacebookPermission> DeclinedPermissions { get; private set; }

		public bool HasDeclinedPermissions
		{
			get { return DeclinedPermissions.Count > 0; }
		}

		public bool IsValid
		{
			get { return AccessToken != null && !string.IsNullOrEmpty(AccessToken.TokenString); }
		}
	}
}
