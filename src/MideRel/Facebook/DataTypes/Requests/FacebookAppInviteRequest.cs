/*
 * Holds the message, title, recipients and data string of an app invite.
 */
namespace MideRel.Facebook.DataTypes.Requests
{
	public class FacebookAppInviteRequest
	{
		public string Message { get; set; }
		public string Title { get; set; }
		public string[] To { get; set; }
		public string Data { get; set; }
	}
}
