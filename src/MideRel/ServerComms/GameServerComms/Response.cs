namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// A raw server response with its body deserialized to T (null when it could not be).
	/// </summary>
	public class Response<T>
	{
		public Response(ServerResponse serverResponse, T responseData)
		{
			ServerResponse = serverResponse;
			ResponseData = responseData;
		}

		public ServerResponse ServerResponse { get; private set; }
		public T ResponseData { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} {1}", typeof(T).Name, ServerResponse);
		}
	}
}
