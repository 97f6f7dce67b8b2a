using strange.extensions.signal.impl;

namespace BoardKings.Gatcha.Signals
{
    /// <summary>
    /// Asks the vending machine to show, carrying what opened it.
    /// </summary>
    public class ShowGatchaSignal : Signal<OpenVendingMachineSourceType> {}

    public class GatchaFullyShownSignal : Signal {}

    /// <summary>
    /// Asks the vending machine to hide.
    /// </summary>
    public class HideGatchaSignal : Signal {}

    /// <summary>
    /// Carries whether a purchase was made while the machine was shown.
    /// </summary>
    public class GatchaFullyHiddenSignal : Signal<bool> {}

    public class OpenBoxAnimationStartedSignal : Signal {}

    public class OpenBoxAnimationFinishedSignal : Signal {}
}
