/*
 * Holds one flag recording whether the welcome popup has been seen, readable and writable through
 * the property.
 */
namespace BoardKings.GameSettings
{
    public class WelcomePopupManager: IWelcomePopupManager
    {
        private bool _isSeenWelcomePopup;

        public bool IsSeenWelcomePopup {get {return _isSeenWelcomePopup;} set{_isSeenWelcomePopup = value;} }
    }
}
