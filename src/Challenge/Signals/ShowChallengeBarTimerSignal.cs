/*
 * Signal dispatched once from the challenge timer with TimeToEnd when the bar threshold is
 * reached.
 */
using strange.extensions.signal.impl;
using System;

namespace BoardKings.Challenge.Signals
{
	public class ShowChallengeBarTimerSignal : Signal<TimeSpan> { }
}
