using BoardKings.Services;

namespace BoardKings.Utils.GUI
{
    /// <summary>
    /// Panels opened through the UI panel signals; SomethingBig marks the ones that count as a big
    /// screen for SomethingBigHappenedService.
    /// </summary>
    public enum UIPanelType
    {
        None,
        Inventory,
        [SomethingBig(IsBig = true, TargetType = SomethingBigHappenedType.LandmarkBar)]
        LandmarkBar,
        [SomethingBig(IsBig = true, TargetType = SomethingBigHappenedType.ComingSoonBottomPanel)]
        ComingSoonBar,
        [SomethingBig(IsBig = true, TargetType = SomethingBigHappenedType.MissionPanel)]
        MissionPanel,
        [SomethingBig(IsBig = true, TargetType = SomethingBigHappenedType.QuestMenu)]
        QuestMenuPanel,
        [SomethingBig(IsBig = true, TargetType = SomethingBigHappenedType.TournamentCampaignUI)]
        TournamentCampaignUI,
        [SomethingBig(IsBig = true, TargetType = SomethingBigHappenedType.GlobalChallengeUI)]
        GlobalChallengeUI,
        TournamentCounterUI,
        ChallengeCounterUI,
        ChallengeWinLosePopup,
    }
}
