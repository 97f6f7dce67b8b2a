/*
 * A parameterless Strange signal for the end of a cutscene.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Cutscenes.Signals
{
    public class CutsceneHasEndedSignal : Signal
    {
    }
}
