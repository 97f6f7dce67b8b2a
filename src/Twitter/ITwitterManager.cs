/*
 * Posts a tweet with an optional link, related accounts and language.
 */
namespace BoardKings.Twitter
{
	public interface ITwitterManager
	{
		void Tweet(string text, string relatedURL = null, string[] relatedAccounts = null, string language = "en");
	}
}
