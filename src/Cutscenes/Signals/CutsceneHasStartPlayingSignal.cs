using strange.extensions.signal.impl;

namespace BoardKings.Cutscenes.Signals
{
    /// <summary>
    /// Sent when a cutscene starts to play.
    /// </summary>
    public class CutsceneHasStartPlayingSignal : Signal
    {
    }
}
