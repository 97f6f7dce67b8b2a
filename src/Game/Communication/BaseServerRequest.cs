using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game.Communication.Fake;

namespace BoardKings.Game.Communication
{
	/// <summary>
	/// Any and all server request extend this class
	/// The StateUID that it has associated with it is so we can track when was the last time a request was sent.
	/// 
	/// It is up to the server to refuse or accept the State UID we have sent.
	/// </summary>
	public class BaseServerRequest : FullStateServerRequest
	{
		/// <summary>
		/// These fields are sent with every request, since all requests derive from this class.
		/// </summary>
		public string SessionToken { get; set; }
		public string Id { get; set; }
		public PlatformType Platform { get; set; }

		/// <summary>
		/// Tells the server the last oplog this client has seen.
		/// </summary>
		public RemotePlayerOplogMetadata LastReceivedOpLog { get; set; }
	}
}
