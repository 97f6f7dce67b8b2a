namespace MideRel.Facebook.DataTypes.Requests
{
	/// <summary>
	/// An app request tied to an open graph object (ObjectId) with its action type.
	/// </summary>
	public class FacebookOGActionInviteRequest
	{
		public string ActionType { get; set; }
		public string ObjectId { get; set; }
		public string Message { get; set; }
		public string[] To { get; set; }
	}
}
