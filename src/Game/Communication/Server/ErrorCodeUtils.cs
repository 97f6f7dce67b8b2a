/*
 * Builds numeric error codes by formatting a prefix digit, an action or event byte and a
 * three-digit result into a string and parsing it as an int. Server codes take the action from
 * ClientEndpointErrorCodes and the result from the reply; client codes take an event and a
 * sub-code.
 */
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.Communication.Server
{
	public static class ErrorCodeUtils
	{
		//ERROR CODE guide
		// 1 - Server
		// 	2 Exceptions & secondary error handling
		//		01 - has client event &99 parameters
		// 		02 - has client event &02 parameters
		// 		03 - has client event &failed
		// 		04 - has client event &browsing failed
		// 		05 - has client event &Server proccess failed
		// 		06 - has client event (time out cases)

		// 2 - client
		// Common code builder
		private const short RESULT_NOT_AVAILABLE = 0;
		private const short RESULT_TIME_OUT = 999;

		/// <summary>
		/// Prefix, byte value, then the result padded to three digits. Example: action byte 12 with
		/// a timeout gives "1"+"12"+"999" = 112999; client event 3 with sub-code 7 gives 23007.
		/// </summary>
		private const string ERROR_CODE_FORMAT = "{0}{1}{2:D3}";
		private const string SERVER_ERROR_PREFIX = "1";
		private const string CLIENT_ERROR_PREFIX = "2";

		public static int GetServerResponseErrorCode<T>(string endpoint, Response<T> response) where T : BaseServerResponse
		{
			// Client Request Event
			ServerActionType serverActionType = ServerActionType.None;
			// Unmapped endpoints fall back to ServerActionType.None.
			if (ClientEndpointErrorCodes.Map.ContainsKey(endpoint))
			{
				serverActionType = ClientEndpointErrorCodes.Map[endpoint];
			}
			ServerResponseStatusType? serverResponseType = GetLogicalResponseType(response);
			// Dereferences response.ServerResponse, so response and it must be non-null;
			// ResponseHandlingService checks both and uses -1 instead.
			string errorCode = GetServerResponseErrorCode(ERROR_CODE_FORMAT, serverActionType, serverResponseType, response.ServerResponse.ResponseStatus);
			return ParseErrorIntFromString(errorCode);
		}

		public static int GetClientErrorCode(ClientReportableEventType clientReportableEvent, int subErrorCode = 0)
		{
			string errorCode = string.Format(ERROR_CODE_FORMAT, CLIENT_ERROR_PREFIX, (byte)clientReportableEvent, subErrorCode);
			return ParseErrorIntFromString(errorCode);
		}

		//Returns 0 if result is invalid
		private static int ParseErrorIntFromString(string errorCodeString)
		{
			int error; 
			if(!int.TryParse(errorCodeString, out error))
			{
				return 0;
			}
			
			return error;
		}

		private static string GetServerResponseErrorCode(
			string codeFormat,
			ServerActionType serverActionType,
			ServerResponseStatusType? serverResponseType,
			ResponseStatusType statusType)
		{
			int resultCode = 0;

			// A logical Result from the reply data wins over the transport status; only without it
			// does a timeout become 999 and anything else 0.
			if (serverResponseType.HasValue)
			{
				resultCode = (short)serverResponseType;
			}
			else
			{
				resultCode = GetStatusCode(statusType);
			}

			return string.Format(codeFormat, SERVER_ERROR_PREFIX, (byte)serverActionType, resultCode);
		}

		private static int GetStatusCode(ResponseStatusType statusType)
		{
			if (statusType == ResponseStatusType.Timeout)
			{
				return RESULT_TIME_OUT;
			}

			return RESULT_NOT_AVAILABLE;
		}

		private static ServerResponseStatusType? GetLogicalResponseType<T>(Response<T> response) where T : BaseServerResponse
		{
			ServerResponseStatusType? resultType = null;
			if (response != null && response.ResponseData != null)
			{
				resultType = response.ResponseData.Result;
			}

			return resultType;
		}
	}
}
