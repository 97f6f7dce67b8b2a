using strange.extensions.signal.impl;

namespace BoardKings.Gatcha.Signals
{
    /// <summary>
    /// True when the vending machine is shown, false when it is hidden again.
    /// </summary>
    public class GatchaStateChanged : Signal<bool> {}

    public class VendingMachineEnterAnimationStartedSignal : Signal {}
}
