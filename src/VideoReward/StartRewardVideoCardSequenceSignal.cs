/*
 * Signal carrying the trigger type for a reward video card sequence.
 */
using strange.extensions.signal.impl;

namespace BoardKings.VideoReward
{
    public class StartRewardVideoCardSequenceSignal : Signal<RewardVideoSequenceTriggerType>{}
}
