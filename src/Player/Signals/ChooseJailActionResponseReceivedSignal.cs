using Police.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    /// <summary>
    /// Dispatched when the response from the server was received for the choose jail action operation.
    /// Provides the chosen jail action and server response.
    /// </summary>
    public class ChooseJailActionResponseReceivedSignal : Signal<JailActionType, ServerResponseChooseJailAction>
    {
        
    }
}
