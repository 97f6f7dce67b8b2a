/*
 * Game events passed to the population through IPopulationService.EventStarted, covering upgrades,
 * landmarks, landing, stealing, vending, jail and party, ending with DoNothing. Values are
 * implicit, so order sets each number: BuildingUpgrade is zero and DoNothing, the thirty-ninth
 * member, is thirty-eight.
 */
namespace BoardKings.Population.ObnoNo
{
    public enum PopulationEventType
    {
        BuildingUpgrade,
        DependencyUpgrade,
        LandmarkPlace,
        LandmarkRevert,
        IdleLandmark,
        MyAvatarComeToBoard,
        StealFail,
        StealSuccess,
        LandOnCard,
        LandOnPolice,
        LandOnGo,
        LandOnTrain,
        LandOnSteal,
        ThrowDouble,
        ChangeTheme,
        ChangeDice,
        VendingEnter,
        VendingExit,
        VendingExitAfterPurchase,
        BuyFromPremiumShop,
        OutOfRolls,
        EnterMingleBoard,
        MinglePlayerComeToBoard,
        MinglePlayerGotIntoJail,
        Damage,
        Occupy,
        Destroy,
        PiggyBreak,
        EnterOwnBoard,
        StoleFromMe,
        ReleaseOccupy,
        FixedBuilding,
        JailedDefault,
        OutOfJail,
        JailedAfterAction,
        BoardExpanded,
        MayorSpeech,
        Party,
        DoNothing
    }
}
