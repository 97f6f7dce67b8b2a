/*
 * A Facebook processor that also reports the reason its last SDK call failed.
 */
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors
{
    public interface IFailableFacebookProcessor : IFacebookProcessor
    {
        FacebookSdkCallFailReason LastFailReason { get; }
    }
}
