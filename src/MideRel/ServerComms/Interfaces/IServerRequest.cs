using MideRel.ServerComms.GameServerComms;

namespace MideRel.ServerComms.Interfaces
{
	/// <summary>
	/// One request, started once and then polled with IsDone until it reports its final response.
	/// </summary>
	public interface IServerRequest : IServerRequestCallbacks
	{
		int RequestId { get; }
		void StartRequest();
		bool IsDone();
		ServerResponse GetResponse();
	}
}
