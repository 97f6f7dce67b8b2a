using System;

namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// A failed request, with the game's error code and the response it failed with (may be null).
	/// </summary>
	public class GameServerCommunicationException<T> : Exception
	{
		public GameServerCommunicationException(string message, int errorCode, Response<T> response) : base(message)
		{
			ErrorCode = errorCode;
			Response = response;
		}

		public int ErrorCode { get; private set; }
		public Response<T> Response { get; private set; }
	}
}
