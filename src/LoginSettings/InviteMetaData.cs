/*
 * String data for an invite share: code, URL, message format and title.
 */
namespace BoardKings.LoginSettings
{
	public class InviteMetaData
	{
		public string ShareCode { get; set; }
		public string ShareURL { get; set; }
		public string InviteMessageFormat { get; set; }
		public string InviteTitle { get; set; }
	}
}
