/*
 * Dispatches the closing of the theme selection with no payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ThemeSelectionClosedSignal : Signal
    {
    }
}
