using System;
using strange.extensions.signal.impl;

namespace BoardKings.Tournament.Communication.Signals
{
    /// <summary>
    /// Carries the time left, once the tournament is close enough to its end to show the bar timer.
    /// </summary>
    public class ShowTournamentBarTimerSignal : Signal<TimeSpan> { }

    public class ShowTournamentPrizeCollectPopupSignal : Signal { }

    public class TournamentEndedSuccessfullySignal : Signal { }

    public class TournamentPrizeCollectClosedSignal : Signal { }

    public class TournamentScoreEarnedSignal : Signal<TournamentScoreEarnedSignalContext> { }
}
