/*
 * Admin-panel override for Facebook login: a flag turns it on, a chosen SDK fail reason can be
 * set, it exposes a login exception, and Reset is provided.
 */
using BoardKings.External.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.GUI.AdminPanel
{
    public interface IFacebookOverrideModel
    {
        bool DoOverride { get; }
        FacebookSdkCallFailException FacebookLoginException { get; }

        void SetFacebookSdkCallFailReason(FacebookSdkCallFailReason facebookSdkCallFailReason);
        void SetOverrideFlag(bool shouldOverride);

        void Reset();
    }
}
