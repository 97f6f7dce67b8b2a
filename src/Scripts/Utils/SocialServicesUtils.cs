/*
 * Treats the social services manager as authenticated only when an active service exists with a
 * local user whose id is non-empty and whose authenticated flag is set.
 */
using MideRel.SocialGameServices;

namespace BoardKings.Scripts.Utils
{
    public static class SocialServicesUtils
    {
        public static bool IsAuthenticated(this ISocialGameServicesManager socialGameServicesManager)
        {
            if (socialGameServicesManager.Active == null || 
                socialGameServicesManager.Active.localUser == null || 
                string.IsNullOrEmpty(socialGameServicesManager.Active.localUser.id))
            {
                return false;
            }

            return socialGameServicesManager.Active.localUser.authenticated;
        }
    }
}
