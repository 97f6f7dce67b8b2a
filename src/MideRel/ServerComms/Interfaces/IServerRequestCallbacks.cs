using System;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.GameServerComms;

namespace MideRel.ServerComms.Interfaces
{
	/// <summary>
	/// Progress events of server requests: each attempt sent, a response, a retry, an error.
	/// </summary>
	public interface IServerRequestCallbacks
	{
		event Action<ServerRequestEventArgs> OnSendRequest;
		event Action<ServerResponse> OnReceivedResponse;
		event Action<ServerResponse> OnRetry;
		event Action<ServerResponse> OnError;
	}
}
