/*
 * Signal carrying a panel type and context, used to ask a panel to open.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.GUI
{
    public class OpenUIPanelSignal : Signal<UIPanelType, object>
    {
    }
}
