// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a fresh user with no account, so no current access token.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; set; }

        public string TokenString { get; private set; }
    }

    public enum HttpMethod
    {
        GET,
        POST
    }
}
