/*
 * Saved id and token pair; IsEmpty is true when either one is null or empty, and Empty is the
 * blank instance that Logout saves.
 */
namespace BoardKings.External.Facebook
{
	public class FacebookUserCachedData
	{
		public static readonly FacebookUserCachedData Empty = new FacebookUserCachedData();

		public string FacebookId;

		public string AccessToken;

		public bool IsEmpty
		{
			get
			{
				if (!string.IsNullOrEmpty(FacebookId))
				{
					return string.IsNullOrEmpty(AccessToken);
				}
				return true;
			}
		}
	}
}
