/*
 * Signal that SetScore dispatches with the scored action's points and the new total score.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Challenge.Signals
{
	public class ChallengeScoreEarnedSignal : Signal<ChallengeScoreEarnedSignalContext> { }

	public class ChallengeScoreEarnedSignalContext
	{
		public long ScoreDelta { get; set; }
		public long Score { get; set; }
	}
}
