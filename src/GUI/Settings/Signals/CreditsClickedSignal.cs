/*
 * Parameterless signal; the settings mediator dispatches it just before requesting the credits
 * popup.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Settings.Signals
{
    public class CreditsClickedSignal : Signal
    {
    }
}
