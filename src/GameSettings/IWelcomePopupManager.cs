/*
 * Exposes one settable flag recording whether the welcome popup has been seen.
 */
using BoardKings.Economy;

namespace BoardKings.GameSettings
{
    public interface IWelcomePopupManager
    {
        bool IsSeenWelcomePopup { get; set; }
    }
}
