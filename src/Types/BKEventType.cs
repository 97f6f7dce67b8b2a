namespace BoardKings.Types
{
    /// <summary>
    /// Moments of play that services can wait for; the server names them by number (0 is now).
    /// </summary>
    public enum BKEventType
    {
        Immediate,
        Landed,
        DieHitGround,
        BuildingDamaged,
        BuildingDestroyed,
        BuildingOccupied,
        BuildingLiberated,
        PiggyBroken,
        TrainArrived,
        BoardUnboxed,
        CameraReset,
        ExitSidePanel,
        ExitStealPanel,
        ExitTownhallUpgrade,
        ExitVM
    }
}
