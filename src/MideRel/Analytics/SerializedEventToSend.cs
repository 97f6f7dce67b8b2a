namespace MideRel.Analytics
{
	/// <summary>
	/// An event in the form a sender posts: the text body and, for web senders, the target url.
	/// </summary>
	public class SerializedEventToSend
	{
		public string SendToUrl { get; set; }
		public string SerializedEvent { get; set; }
	}
}
