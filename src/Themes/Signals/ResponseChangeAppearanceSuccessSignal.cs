/*
 * Dispatches a successful change-appearance response together with a ChangeAppearanceSourceType
 * value.
 */
using BoardKings.Themes.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ResponseChangeAppearanceSuccessSignal : Signal<ServerResponseChangeAppearance, ChangeAppearanceSourceType>
    {
    }
}
