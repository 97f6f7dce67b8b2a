/*
 * Pairs a permission name with its priority. IsPublish asks FacebookPermissions whether the name
 * is a publish permission, and NameString reads its string form from FacebookPermissions' name map
 * on each access.
 */
namespace MideRel.Facebook.DataTypes.Permissions
{
	public class FacebookRequestedPermission
	{
		public FacebookRequestedPermission(FacebookPermissionName name, FacebookPermissionPriority priority)
		{
			Name = name;
			Priority = priority;
		}

		public FacebookPermissionName Name { get; private set; }
		public FacebookPermissionPriority Priority { get; private set; }

		public bool IsPublish
		{
			get { return FacebookPermissions.IsPublishPermission(Name); }
		}

		public string NameString
		{
			get { return FacebookPermissions.PermissionNameToPermissionNameString[Name]; }
		}
	}
}
