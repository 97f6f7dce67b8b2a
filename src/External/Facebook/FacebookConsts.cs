/*
 * Graph API field strings, plus the mutable permission list that the access-token login checks
 * declined permissions against.
 */
using System.Linq;
using MideRel.Facebook.DataTypes.Permissions;

namespace BoardKings.External.Facebook
{
	public static class FacebookConsts
	{
		/// <summary>
		/// Friends are capped at 5000 and fetched with only name, picture and id.
		/// </summary>
		public const string ME_FULL_USER_DATA_API_REQUEST = "me?fields=permissions,id,name,email,age_range,picture,first_name,last_name,gender,birthday,third_party_id,friends.limit(5000).fields(name,picture,id),token_for_business";

		/// <summary>
		/// Same profile fields as the full request, without permissions and friends.
		/// </summary>
		public const string ME_PLAYING_USER_DATA_API_REQUEST = "me?fields=id,name,email,age_range,picture,first_name,last_name,gender,birthday,third_party_id,token_for_business";

		public const string FACEBOOK_LOCATION_PERMISSION = "location{location{country_code,country,city,state,region}}";

		/// <summary>
		/// Holds two entries by default, email as optional and public_profile as critical.
		/// </summary>
		public static FacebookRequestedPermission[] DefaultPermissions = new FacebookRequestedPermission[2]
		{
			new FacebookRequestedPermission(FacebookPermissionName.email, FacebookPermissionPriority.Optional),
			new FacebookRequestedPermission(FacebookPermissionName.public_profile, FacebookPermissionPriority.Critical)
		};

		/// <summary>
		/// Replaces the array with a copy that has one more entry, so holders of the old array do
		/// not see it; duplicates are not checked.
		/// </summary>
		public static void AddAdditionalPermission(FacebookPermissionName permission, FacebookPermissionPriority priority)
		{
			DefaultPermissions = DefaultPermissions.Concat(new FacebookRequestedPermission[1]
			{
				new FacebookRequestedPermission(permission, priority)
			}).ToArray();
		}
	}
}
