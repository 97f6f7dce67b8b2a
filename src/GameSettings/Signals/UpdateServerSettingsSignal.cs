using strange.extensions.signal.impl;

namespace BoardKings.GameSettings.Signals
{
    /// <summary>
    /// Sends the changed game settings to the server (bound to UpdateServerSettingsCommand).
    /// </summary>
    public class UpdateServerSettingsSignal : Signal {}
}
