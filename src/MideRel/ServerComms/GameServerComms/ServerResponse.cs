/*
 * The constructor sets every value once and nothing changes them afterwards; ToString folds them
 * into one log line.
 */
namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// Raw outcome of a request: status, body text, error text and the attempt it came from.
	/// </summary>
	public class ServerResponse
	{
		/// <summary>
		/// retryCount is 0 when the caller passes none.
		/// </summary>
		public ServerResponse(int requestId, ResponseStatusType responseStatus, string responseData, string errorMessage, int retryCount = 0)
		{
			RequestId = requestId;
			ResponseStatus = responseStatus;
			ResponseData = responseData;
			ErrorMessage = errorMessage;
			RetryCount = retryCount;
		}

		public int RequestId { get; private set; }
		public ResponseStatusType ResponseStatus { get; private set; }
		public string ResponseData { get; private set; }
		public string ErrorMessage { get; private set; }
		public int RetryCount { get; private set; }

		public override string ToString()
		{
			// Example: id 7, Fail, retry 1, error "timeout", empty body gives "Request 7: Fail
			// (retry 1) error: timeout "; with null or empty error text the "error: " part is left
			// out.
			return string.Format("Request {0}: {1} (retry {2}) {3}{4}", RequestId, ResponseStatus, RetryCount,
				string.IsNullOrEmpty(ErrorMessage) ? string.Empty : "error: " + ErrorMessage + " ", ResponseData);
		}
	}
}
