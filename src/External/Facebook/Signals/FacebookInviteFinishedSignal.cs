using strange.extensions.signal.impl;

namespace BoardKings.External.Facebook.Signals
{
    /// <summary>
    /// Sent when a Facebook invite flow ends.
    /// </summary>
    public class FacebookInviteFinishedSignal : Signal { }
}
