using BoardKings.Board;
using BoardKings.Game.Communication;
using System.Collections.Generic;
using System.Linq;
using DataObjects.Player.Data.News;
using BoardKings.Tournament.Data;

namespace BoardKings.Game.Communication
{
	public class BaseServerResponse : FullStateServerResponse
	{
		// leave this enum here and don't use a getter, so it can serialized on the server
		public ServerResponseStatusType Result;

		// The most recent portion of the remote player's oplog
		public RemotePlayerOplogMetadata MostRecentOplogMetadata {
			get;
			set;
		}

		// hashes of recently added opLogs which the client will use to determine if need to provide any oplog info manually
		public List<string> ClientMissingOpLogEntries {
			get;
			set;
		}

		public string Message {
			get;
			set;
		}

		// Data related to News entries, messages sent by the server.
		public List<BaseNewsItem> News { get; set; }
		
		// Data related to Tournament manager for specific player
		public List<TournamentActionData> TournamentActionData { get; set; }

		/// <summary>
		/// THe raw Json object sent back from the server. It is useful not to pass this to data object now that the json response
		/// has an altered structure that makes it easy to accidentally serialize.
		/// </summary>
		public string RawJson { get; set; }
	}
}
