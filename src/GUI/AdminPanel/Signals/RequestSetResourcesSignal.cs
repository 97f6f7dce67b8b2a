/*
 * Strange signal whose listeners receive one PlayerResourcesFieldModel argument.
 */
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel.Signals
{
    public class RequestSetResourcesSignal : Signal<PlayerResourcesFieldModel> { }
}
