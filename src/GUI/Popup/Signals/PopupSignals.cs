using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.Signals
{
    public class ShowPopupSignal : Signal<ShowPopupData> {}

    /// <summary>
    /// Dispatched each time a popup closes.
    /// </summary>
    public class HidePopupSignal : Signal {}

    /// <summary>
    /// Announces a popup that is being prepared and will be shown soon.
    /// </summary>
    public class LoadingPopupSignal : Signal<PopupType> {}

    /// <summary>
    /// Dispatched when the not-enough-rolls flow is over.
    /// </summary>
    public class EndOutOfRollsSignal : Signal {}
}
