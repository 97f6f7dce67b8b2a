using strange.extensions.signal.impl;

namespace BoardKings.External.Facebook.Signals
{
    /// <summary>
    /// Asks to log in with Facebook (bound to ReconnectAsFacebookCommand).
    /// </summary>
    public class ConnectToFacebookSignal : Signal {}
}
