/*
 * Request body adding a device token and a language to the BaseServerRequest fields.
 */
namespace BoardKings.Game.Communication.Server
{
	public class ServerRequestRegisterPushToken : BaseServerRequest
	{
		public ServerRequestRegisterPushToken() : base()
		{ }

		public string DeviceToken { get; set; }

		public string Language { get; set; }
	}
}
