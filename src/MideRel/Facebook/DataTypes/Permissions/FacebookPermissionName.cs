/*
 * Permission names, each member spelled exactly as its permission text.
 */
namespace MideRel.Facebook.DataTypes.Permissions
{
	public enum FacebookPermissionName
	{
		public_profile,
		email,
		user_friends,
		user_location,
		publish_actions
	}
}
