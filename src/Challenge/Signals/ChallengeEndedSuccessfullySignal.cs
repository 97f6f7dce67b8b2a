/*
 * Parameterless signal that ChallengeService dispatches while processing a prize collect response.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Challenge.Signals
{
	public class ChallengeEndedSuccessfullySignal : Signal { }
}
