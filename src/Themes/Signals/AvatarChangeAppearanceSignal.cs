/*
 * Dispatches a change of avatar appearance with no payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class AvatarChangeAppearanceSignal : Signal
    {
    }
}
