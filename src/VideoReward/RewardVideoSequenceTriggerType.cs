namespace BoardKings.VideoReward
{
    /// <summary>
    /// Where a reward video sequence was started from; sent to the server and to analytics.
    /// </summary>
    public enum RewardVideoSequenceTriggerType
    {
        Menu,
        MenuBar,
        CardDeckPick,
        OutOfVideo,
        AdminPanel,
    }
}
