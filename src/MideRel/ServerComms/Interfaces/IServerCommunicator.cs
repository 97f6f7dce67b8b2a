using System;
using MideRel.Logs;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.MetaData;

namespace MideRel.ServerComms.Interfaces
{
	public interface IServerCommunicator : IServerRequestCallbacks, IServerMessaging
	{
		RequestParameters DefaultRequestParameters { get; set; }
		IJellyLogger InternalLogger { get; set; }

		/// <summary>
		/// Sends the request to endPoint (with optional url parameters) and returns its id; the
		/// callback gets the typed response when the request is done.
		/// </summary>
		int SendRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters) where TRequest : class where TResponse : class;

		void Reset();
	}
}
