/*
 * Processor fetching full Facebook user data, exposing the last result and the last failure
 * reason.
 */
using BoardKings.External.Facebook.Data;

namespace BoardKings.External.Facebook.Processors.UserData
{
    public interface IGetFullUserDataProcessor : IFacebookProcessor, IFailableFacebookProcessor
    {
        FacebookFullUserData LastFullUserData { get; }
    }
}
