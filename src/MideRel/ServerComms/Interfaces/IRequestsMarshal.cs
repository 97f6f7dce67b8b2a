using System;

namespace MideRel.ServerComms.Interfaces
{
	/// <summary>
	/// Runs queued requests and calls each one's callback when it is done.
	/// </summary>
	public interface IRequestsMarshal : IServerRequestCallbacks
	{
		void SendRequest(IServerRequest gameServerRequest, Action<IServerRequest> callback);
		void Reset();
	}
}
