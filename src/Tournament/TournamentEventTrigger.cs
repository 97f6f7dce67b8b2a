/*
 * Gives each scoring action a BKEventType value cast to int, so it can be compared with the int in
 * TournamentAction.EventTrigger. For example, Roll matches DieHitGround.
 */
using BoardKings.Types;

namespace BoardKings.Tournament
{
    /// <summary>
    /// The game event at which a scoring action's points are shown, as sent in TournamentAction.EventTrigger.
    /// </summary>
    public static class TournamentEventTrigger
    {
        public const int Roll = (int)BKEventType.DieHitGround;
        /// <summary>
        /// PayFine is tied to Immediate rather than to a specific board event.
        /// </summary>
        public const int PayFine = (int)BKEventType.Immediate;
        public const int PoliceLand = (int)BKEventType.Landed;
        public const int Release = (int)BKEventType.BuildingLiberated;
        public const int Steal = (int)BKEventType.ExitStealPanel;
        public const int Travel = (int)BKEventType.TrainArrived;
        public const int LandVM = (int)BKEventType.ExitVM;
        public const int Occupy = (int)BKEventType.BuildingOccupied;
        public const int Damage = (int)BKEventType.BuildingDamaged;
        public const int Destroy = (int)BKEventType.BuildingDestroyed;
        public const int PiggyStolen = (int)BKEventType.PiggyBroken;
    }
}
