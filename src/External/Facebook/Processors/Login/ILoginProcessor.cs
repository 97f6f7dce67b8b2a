/*
 * Facebook login processor exposing its last login result plus the inherited last failure reason.
 */
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors.Login
{
    public interface ILoginProcessor : IFacebookProcessor, IFailableFacebookProcessor
    {
        FacebookSdkLoginResult LastLoginResult { get; }
    }
}
