/*
 * Dispatches one ChangeAppearanceRequestData payload to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ChangeAppearanceRequestSignal : Signal<ChangeAppearanceRequestData>
    {
    }
}
