/*
 * Keeps a simulated Facebook login failure in PlayerPrefs as two ints, an on/off flag and a fail
 * reason, so it persists across restarts. Login code reads FacebookLoginException, which yields an
 * exception only while the flag is on and the reason is not None. SetOverrideFlag and
 * SetFacebookSdkCallFailReason write independently of each other, and Reset deletes both keys.
 */
using System;
using BoardKings.External.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class FacebookOverrideModel : IFacebookOverrideModel
    {
        private const string FACEBOOK_LOGIN_ERROR_KEY = "FacebookLoginErrorKey";
        private const string FACEBOOK_LOGIN_OVERRIDE_KEY = "FacebookLoginOverrideKey";
        
        private FacebookSdkCallFailReason _failReason;
        
        public bool DoOverride
        {
            get
            {
                // The flag is saved as 0 or 1, and a missing key defaults to 0, so after Reset
                // this reads false.
                return Convert.ToBoolean(PlayerPrefs.GetInt(FACEBOOK_LOGIN_OVERRIDE_KEY, 0));
            }
        }

        public FacebookSdkCallFailException FacebookLoginException
        {
            get
            {
                if (!DoOverride)
                {
                    return null;
                }
                
                // The stored reason is read once and then cached; SetFacebookSdkCallFailReason
                // updates the cache too, but Reset does not change the reason this instance
                // returns unless the cached value is None.
                if(_failReason == FacebookSdkCallFailReason.None)
                {
                    _failReason = (FacebookSdkCallFailReason)PlayerPrefs.GetInt(FACEBOOK_LOGIN_ERROR_KEY);
                }

                if (_failReason == FacebookSdkCallFailReason.None)
                {
                    return null;
                }
                
                return new FacebookSdkCallFailException(_failReason);
            }
        }
        
        public void SetFacebookSdkCallFailReason(FacebookSdkCallFailReason facebookSdkCallFailReason)
        {
            // The enum is stored by its int value, and the field is updated as well, so the getter
            // uses the new reason without reading PlayerPrefs again.
            PlayerPrefs.SetInt(FACEBOOK_LOGIN_ERROR_KEY, (int)facebookSdkCallFailReason);
            _failReason = facebookSdkCallFailReason;
        }

        public void SetOverrideFlag(bool shouldOverride)
        {
            // Leaves the stored reason untouched, so turning the flag off and on again brings back
            // the same failure.
            PlayerPrefs.SetInt(FACEBOOK_LOGIN_OVERRIDE_KEY, Convert.ToInt32(shouldOverride));
        }

        public void Reset()
        {
            PlayerPrefs.DeleteKey(FACEBOOK_LOGIN_OVERRIDE_KEY);
            PlayerPrefs.DeleteKey(FACEBOOK_LOGIN_ERROR_KEY);
        }
    }
}
