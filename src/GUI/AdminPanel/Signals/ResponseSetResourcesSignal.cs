using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel.Signals
{
    /// <summary>
    /// Carries a success flag and an error message for a request to set resources.
    /// </summary>
    public class ResponseSetResourcesSignal : Signal<bool /*Is success*/, string /*Error message*/ > { }
}
