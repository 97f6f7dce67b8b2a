/*
 * Turns the quit and continue presses into dispatches of QuitSignal and ContinueSignal, which the
 * exit mediator listens to.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupExitView :
        PopupView
    {
        public Signal QuitSignal = new Signal();
        public Signal ContinueSignal = new Signal();

        public void PressedQuit()
        {
            QuitSignal.Dispatch();
        }

        public void PressedContinue()
        {
            ContinueSignal.Dispatch();
        }
    }
}
