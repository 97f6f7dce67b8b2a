/*
 * Holds the link, title, description and picture address of a wall post.
 */
namespace MideRel.Facebook.DataTypes.Requests
{
	public class FacebookPostToWallRequest
	{
		public string ContentUrl { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string PhotoUrl { get; set; }
	}
}
