/*
 * Parameterless signal declared as its own type with no members.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Signals
{
    public class ToggleAdminPanelSignal : Signal {}
}
