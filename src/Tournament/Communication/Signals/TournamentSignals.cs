using System;
using strange.extensions.signal.impl;
using UnityEngine;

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

    public class TournamentScoreEarnedSignalContext
    {
        public long ScoreDelta { get; set; }
        public long Score { get; set; }
        public Vector3 EventLocation { get; set; }
    }
}
