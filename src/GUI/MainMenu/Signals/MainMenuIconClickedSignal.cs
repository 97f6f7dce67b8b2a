/*
 * Signal carrying one bool, dispatched by the mediator after each menu icon click.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainMenu.Signals
{
    public class MainMenuIconClickedSignal : Signal<bool> { }
}
