using System;
using MideRel.ServerComms.GameServerComms;

namespace MideRel.ServerComms.Interfaces
{
	/// <summary>
	/// Typed listeners for responses: Raise calls every listener registered for that response type.
	/// </summary>
	public interface IServerMessaging
	{
		void Register<TResponse>(Action<Response<TResponse>> listenerMethod);
		void Unregister<TResponse>(Action<Response<TResponse>> listenerMethod);
		void Raise<TResponse>(Response<TResponse> response);
	}
}
