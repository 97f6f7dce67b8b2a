/*
 * Classifies a server reply against a chosen strictness level and acts on failures.
 * ValidateResponse runs in a fixed order: it sorts the reply into missing, bad transport status,
 * server dispute or OK; logs any error and reports it to analytics; resets the connectivity retry
 * count and signals a successful connection unless the reply timed out; then, if the reply failed,
 * shows a critical popup chosen by the recovery type. Its return value tells the caller whether to
 * treat the reply as usable.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Signals;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Communication.Signals;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;

using MideRel.ServerComms.GameServerComms;
using MideRel.Logs;

namespace BoardKings.Game.Communication
{
	public class ResponseHandlingService : IResponseHandlingService
	{
		private const string CRITICAL_ERROR_FORMAT = "Communication error {0} {1}";
		private const string MISSING_RESPONSE_ERROR = "Missing a response object for event {0}";
		private const string STATUS_ERROR_FORMAT = "Status {0} for response {1} : {2}";
		private const string SERVER_DISPUTE_FORMAT = "Server disputed: {0} status: {1} error: {2}";

		[Inject]
		public IBKLoggingService LoggingService { get; private set; }
		[Inject]
		public IConnectivityService ConnectivityService { get; set; }
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }
	    [Inject]
	    public ReconnectSignal ReconnectSignal { get; set; }
		[Inject]
		public ReportAnalyticsErrorSignal ReportAnalyticsErrorSignal { get; private set; }

		/// <summary>
		/// None accepts anything; All also rejects server disputes; any other level rejects only
		/// missing replies and bad transport statuses. Example: a reply with Ok status and a non-OK
		/// Result fails under All but returns true under a level that is neither None nor All.
		/// </summary>
		public bool ValidateResponse<T>(
			MideRel.ServerComms.GameServerComms.Response<T> response,
			string endpoint,
			ResponseValidationType validateServerResponse = ResponseValidationType.All, 
			FailedResponseRecoveryType recoveryType = FailedResponseRecoveryType.FullStateOrReconnect) where T : BaseServerResponse
		{
			bool success = false;
			bool responseTimeoutFlag = false;
			string error = string.Empty;

			bool shouldValidateDataResult = (validateServerResponse != ResponseValidationType.None);
			bool shouldValidateServerResult = (validateServerResponse == ResponseValidationType.All);

			//Invalid response use case
			if (response == null || response.ServerResponse == null)
			{
				// Only a None level lets a missing reply through; the error is still logged and
				// reported below.
				if (!shouldValidateDataResult)
				{
					success = true;
				}
				error = string.Format(MISSING_RESPONSE_ERROR, endpoint);
			}
            
			//Invalid response status use-case
			else if (response.ServerResponse.ResponseStatus != ResponseStatusType.Ok)
			{
				if (!shouldValidateDataResult)
				{
					success = true;
				}
				error = string.Format(STATUS_ERROR_FORMAT, response.ServerResponse.ResponseStatus, endpoint, response.ServerResponse.ErrorMessage);
				// A timeout is tracked so the retry state is left alone and the timeout popup is
				// picked later.
				responseTimeoutFlag = (response.ServerResponse.ResponseStatus == ResponseStatusType.Timeout);
			}
            
			//Server-dispute use case
		    else if (response.ResponseData.Result != ServerResponseStatusType.OK)
		    {
		        error = string.Format(SERVER_DISPUTE_FORMAT, endpoint, response.ResponseData.Result, response.ResponseData.Message);
		        //in case server messes with sync stream, reconnect to game
		        if (response.ResponseData.Result == ServerResponseStatusType.SessionExpired)
		        {
		            // Dispatched whatever the validation level, so a session expiry triggers a
		            // reconnect even when the reply is accepted.
		            ReconnectSignal.Dispatch();
		        }
		        if (!shouldValidateServerResult)
		        {
		            success = true;
		        }
		    }
            
            //All is well use cases
            else
			{
				success = true;
			}

			if (!string.IsNullOrEmpty(error))
			{
				ReportCommunicationError(error, response, endpoint);
			}

			// Every outcome except a transport timeout, including a missing reply, counts as an
			// answer and zeroes the retry count.
			if (!responseTimeoutFlag)
			{
				//Response arrived, thus there is no need for retry...
				ConnectivityService.ConnectionRetryCount = 0;
				ConnectivityService.SuccessfulConnectionResponse();
			}

			if (!success)
			{
				// -1 marks a reply with no server response; otherwise ErrorCodeUtils builds the
				// code.
				int errorCode = (response == null || response.ServerResponse == null) ? -1 : ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);

				switch (recoveryType)
				{
					case FailedResponseRecoveryType.FullStateOrReconnect:
						ShowPopupSignal.Dispatch(new ShowPopupData(
							responseTimeoutFlag ? PopupType.PlayerServerTimeout : PopupType.PlayerDispute,
							errorCode, 
							priorityType: PopupPriorityType.Critical));
						break;
					case FailedResponseRecoveryType.Reconnect:
						ShowPopupSignal.Dispatch(new ShowPopupData(
							PopupType.SomethingWrong, 
							errorCode, 
							priorityType: PopupPriorityType.Critical));
						break;
					case FailedResponseRecoveryType.None:
						break;
				}
			}

			return success;
		}
        
		private void ReportCommunicationError<T>(string errorMessage, MideRel.ServerComms.GameServerComms.Response<T> response,string endpoint) where  T : BaseServerResponse
		{
		    // Logs at Error level, then sends the same message with its code and endpoint to
		    // analytics.
		    int errorCode = (response == null || response.ServerResponse == null) ? -1 : ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);  

            this.LoggingService.Log(errorMessage, LogLevelType.Error);
		    SendAnalyticsError(errorMessage, errorCode, endpoint);
		}

		private void SendAnalyticsError(string errorMessage, int errorCode, string endpoint)
		{
			string endPointAnalytics = endpoint;

			// Mapped endpoints are reported by their ServerActionType name; unmapped ones keep the
			// raw endpoint string.
			if (ClientEndpointErrorCodes.Map.ContainsKey(endpoint))
			{
				endPointAnalytics = ClientEndpointErrorCodes.Map[endpoint].ToString();
			}

			BKAnalyticsEventServerError analyticsServerError = new BKAnalyticsEventServerError(errorMessage, errorCode, endPointAnalytics);
			ReportAnalyticsErrorSignal.Dispatch(analyticsServerError);
		}
	}
}
