/*
 * Parameterless signal; each dispatch makes the settings mediator reload settings and refresh its
 * view.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Settings.Signals
{
    public class ShowSettingsSignal : Signal
    {
    }
}
