namespace BoardKings.Game.Communication
{
	/// <summary>
	/// Base of every request: the hashes of the client state, so the server can tell whether a full state update is due.
	/// </summary>
	public class FullStateServerRequest
	{
		public string BoardHash { get; set; }
		public string ResourcesHash { get; set; }
	}
}
