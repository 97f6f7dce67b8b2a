/*
 * Supplies the login step of the base processor's flow: it requests the read permissions of the
 * default permission set, then judges the result. A login that declines permissions still passes
 * unless one of them is in the critical read scope.
 */
using System;
using System.Linq;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors.Login
{
	/// <summary>
	/// Logs in by asking the player for the game's read permissions.
	/// </summary>
	public class PermissionsLoginProcessor : BaseLoginProcessor
	{
		public PermissionsLoginProcessor(IFacebookManager facebookManager)
			: base(facebookManager)
		{
		}

		protected override void PerformLogin(Action<FacebookSdkLoginResult> success, Action<FacebookSdkCallFailReason> fail)
		{
			var scope = new FacebookRequestedPermissionScope(FacebookConsts.DefaultPermissions);
			FacebookManager.Login(scope.GetReadPermissions(), success, fail);
		}

		/// <summary>
		/// Only the permissions marked critical must be granted.
		/// </summary>
		protected override bool AreCriticalPermissionsApproved(FacebookSdkLoginResult loginResult)
		{
			if (!loginResult.HasDeclinedPermissions)
			{
				return true;
			}
			var critical = new FacebookRequestedPermissionScope(FacebookConsts.DefaultPermissions).GetCriticalReadPermissionScope();
			// Permissions are matched by name. Declining only non-critical permissions returns
			// true; declining any critical one returns false.
			return !loginResult.DeclinedPermissions.Any(declined => critical.Any(permission => permission.Name == declined.PermissionName));
		}
	}
}
