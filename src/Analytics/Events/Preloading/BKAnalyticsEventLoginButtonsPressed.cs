/*
 * Pre-login event Login_Buttons_Pressed; the constructor uses ToString to store the given session
 * type's enum member name in SessionType.
 */
using BoardKings.Game;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventLoginButtonsPressed : BaseBKPreloadAnalyticsEvent
    {
        public string SessionType;

        public BKAnalyticsEventLoginButtonsPressed(BKSessionType sessionType) : base("Login_Buttons_Pressed") {
            SessionType = sessionType.ToString();
        }
    }
}
