/*
 * Bit flags for player state, each a distinct power of two, so several combine in one int. None is
 * one, not zero, so a value with no flags set is zero. For example, CanTravelToOtherBoard with
 * IsInMinigame is 2 + 65536 = 65538.
 */
using System;

namespace BoardKings.Player
{
    [Flags]
    public enum PlayerStateFlags
    {
        None = 1 << 0,
        CanTravelToOtherBoard = 1 << 1,
        JustLandedOnVendingMachine = 1 << 2,
        InProgressOfPiggyBankMiniGame = 1 << 3,
        DoNotUseShortRemoteTilesRegenerationInterval = 1 << 4,
        InProgressOfCarrotKingMiniGame = 1 << 5,
        MadeImpactOnMingleBoard = 1 << 6,
        JustFinishedTutorial = 1 << 7,
        FriendPrizeAwaiting = 1 << 8,
        FriendRequestAwaiting = 1 << 9,
        OccupyRentChanged = 1 << 10,
        OverCapRentPushSent = 1 << 11,
        LayoutQuestEnabled = 1 << 12,
        LayoutTransitionIsInProgress = 1 << 13,
        IsInOnlineTravel = 1 << 14,
        AbleToStartParty = 1 << 15,
        IsInMinigame = 1 << 16,
        PartyPending = 1 << 17
    }
}
