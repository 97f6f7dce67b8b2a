/*
 * Parameterless signal that carries no payload; its listeners receive no data.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Settings.Signals
{
    public class HideSettingsSignal : Signal
    {
    }
}
