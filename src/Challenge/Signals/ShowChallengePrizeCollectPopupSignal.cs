/*
 * Parameterless signal that ChallengeService dispatches when a finished challenge's prize can be
 * collected.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Challenge.Signals
{
	public class ShowChallengePrizeCollectPopupSignal : Signal { }
}
