/*
 * Events that ISomethingBigHappenedService registrations filter on, from panels, menus and the
 * shop to steal, travel, party, cutscene and mini-game moments.
 */
namespace BoardKings.Services
{
    public enum SomethingBigHappenedType
    {
        Card,
        Inventory,
        Shop,
        VendingMachine,
        QuestMenu,
        LandmarkBar,
        SidePanel,
        Steal,
        SelectTheme,
        StartTravel,
        BottomPanel,
        TournamentCampaignUI,
        GlobalChallengeUI,
        ComingSoonBottomPanel,
        MissionPanel,
        Party,
        Cutscene,
        MiniGame
    }
}
