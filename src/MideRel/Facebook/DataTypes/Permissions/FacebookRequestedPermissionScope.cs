using System.Linq;

namespace MideRel.Facebook.DataTypes.Permissions
{
	/// <summary>
	/// Splits requested permissions into read and publish ones (they are asked for in two logins).
	/// </summary>
	public class FacebookRequestedPermissionScope
	{
		private readonly FacebookRequestedPermission[] _permissions;

		public FacebookRequestedPermissionScope(FacebookRequestedPermission[] permissions)
		{
			_permissions = permissions ?? new FacebookRequestedPermission[0];
		}

		public FacebookRequestedPermission[] GetReadPermissions()
		{
			return _permissions.Where(p => !p.IsPublish).ToArray();
		}

		public FacebookRequestedPermission[] GetPublishPermissions()
		{
			return _permissions.Where(p => p.IsPublish).ToArray();
		}

		public FacebookRequestedPermission[] GetCriticalReadPermissionScope()
		{
			return GetReadPermissions().Where(p => p.Priority == FacebookPermissionPriority.Critical).ToArray();
		}
	}
}
