/*
 * Logs in with the token the SDK already holds. It rejects the result when a declined permission
 * is one that the default permission scope marks as critical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.External.Facebook.Data;
using Facebook.Unity;
using MideRel.Extensions;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using Newtonsoft.Json;

namespace BoardKings.External.Facebook.Processors.Login
{
	public class AccessTokenLoginProcessor : BaseLoginProcessor
	{
		private const string PERMISSIONS_DECLINED_FORMAT = "Critical permissions declined: {0}";

		public AccessTokenLoginProcessor(IFacebookManager facebookManager)
			: base(facebookManager)
		{
		}

		protected override void PerformLogin(Action<FacebookSdkLoginResult> success, Action<FacebookSdkCallFailReason> fail)
		{
			// BKFacebookService picks this processor only when AccessToken.CurrentAccessToken is
			// non-null.
			FacebookManager.Login(AccessToken.CurrentAccessToken, success, fail);
		}

		protected override bool AreCriticalPermissionsApproved(FacebookSdkLoginResult loginResult)
		{
			return !IsOneOfCriticalPermissionDeclined(loginResult);
		}

		/// <summary>
		/// Checks only when the result reports declined permissions. The scope is rebuilt from
		/// FacebookConsts.DefaultPermissions on each call, so entries added with
		/// AddAdditionalPermission count. Example: if the only declined permission is outside the
		/// critical read scope, the list is empty and the check passes; if it is inside, its name
		/// is logged and the check fails.
		/// </summary>
		private bool IsOneOfCriticalPermissionDeclined(FacebookSdkLoginResult loginResult)
		{
			if (loginResult.HasDeclinedPermissions)
			{
				FacebookRequestedPermissionScope scope = new FacebookRequestedPermissionScope(FacebookConsts.DefaultPermissions);
				FacebookRequestedPermission[] criticalReadPermissionScope = scope.GetCriticalReadPermissionScope();
				IList<string> criticalDeclinedPermissions = GetCriticalDeclinedPermissions(loginResult.DeclinedPermissions, criticalReadPermissionScope);
				if (criticalDeclinedPermissions.Count > 0)
				{
					JalsaVio.Log(string.Format(PERMISSIONS_DECLINED_FORMAT, string.Join(",", criticalDeclinedPermissions.ToArray())));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Cross-matches by permission name and returns the string form of each declined critical
		/// permission, looked up in FacebookPermissions.PermissionNameToPermissionNameString.
		/// </summary>
		private IList<string> GetCriticalDeclinedPermissions(IList<FacebookPermission> declinedPermissions, IList<FacebookRequestedPermission> criticalRequestedPermissions)
		{
			List<string> list = new List<string>();
			foreach (FacebookPermission declinedPermission in declinedPermissions)
			{
				foreach (FacebookRequestedPermission criticalRequestedPermission in criticalRequestedPermissions)
				{
					if (declinedPermission.PermissionName == criticalRequestedPermission.Name)
					{
						string item = FacebookPermissions.PermissionNameToPermissionNameString[declinedPermission.PermissionName];
						list.Add(item);
					}
				}
			}
			return list;
		}
	}
}
