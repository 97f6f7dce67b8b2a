/*
 * Dispatches a promise of board skin data, so listeners can chain on it before the skin is ready.
 */
using BoardKings.Themes.Data;
using strange.extensions.signal.impl;
using RSG;

namespace BoardKings.Themes.Signals
{
    public class ApplyNewThemeSignal : Signal<IPromise<IBoardSkinData>>
    {
    }
}
