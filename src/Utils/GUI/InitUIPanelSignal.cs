/*
 * Signal carrying a panel type and a context object, used to request a panel's hidden setup.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.GUI
{
    public class InitUIPanelSignal : Signal<UIPanelType, object>
    {
    }
}
