/*
 * Dispatches a PresentThemeSelectionData payload from the select-theme GUI namespace.
 */
using strange.extensions.signal.impl;

using BoardKings.GUI.SelectTheme;

namespace BoardKings.Themes.Signals
{
    public class PresentThemeSelectionSignal : Signal<PresentThemeSelectionData>
    {
    }
}
