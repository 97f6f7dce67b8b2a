/*
 * Models the vending machine: its slots, bought boxes, unlock and first-box price state, and
 * refresh timer. HandleLandedOnMachine and HandleLogin take identical arguments, so the same slot
 * list, refresh ticks, first-box pricing and machine id can arrive through either entry. Buy and
 * RefreshBoxes return promises. Buy resolves with GatchaContentsData, the type
 * AddContentsToInventory takes.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using RSG;

namespace BoardKings.Gatcha
{
    public interface IVendingMachineModel
    {
        bool IsGatchaUnlocked { get; set; }
        bool IsGatchaFirstBoxState { get;  set;}
        BKResource FirstBoxStatePrice { get; }
        int BunniesToUnlockAmount { get; set; }
        List<GatchaData> BoughtBoxes { get; }
        List<BaseGatchaData> MachineSlots { get; set; }
        void HandleLandedOnMachine(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId);
        void HandleLogin(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId);
        IPromise<GatchaContentsData> Buy(BaseGatchaData gatcha);
        TimeSpan TimeToNextRefresh { get; }
        IPromise RefreshBoxes();
        string VendingMachineId { get; }
        void AddContentsToInventory(GatchaContentsData contents, bool isInteractive);
        void HandleAddDiceAnalytics(int diceId, bool isInteractive, bool useDice);
    }

    /// <summary>
    /// Menu is 0, so it is the default source.
    /// </summary>
    public enum OpenVendingMachineSourceType
    {
        Menu,
        Land,
        Card,
        VideoCard,
        Relog
    }
}
