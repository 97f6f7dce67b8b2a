/*
 * Stores the current king and the rolls needed to unlock it. Each update dispatches its own signal
 * even when the value is unchanged, so listeners such as the steal building mediator refresh every
 * time. The king starts null and RollsToUnlock starts at 0.
 */
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.Steal
{
    public class KingStealModel : IKingStealModel
    {
        public KingStealModel()
        {
            CurrentKing = null;
            KingUpdated = new Signal();
            RollsToUnlockUpdated = new Signal();
        }
        
        public MinglePlayer CurrentKing { get; private set; }
        public int RollsToUnlock { get; private set; }
        public Signal KingUpdated { get; private set; }
        public Signal RollsToUnlockUpdated { get; private set; }

        public void UpdateKing(MinglePlayer currentKing)
        {
            CurrentKing = currentKing;
            KingUpdated.Dispatch();
        }

        public void UpdateRollsToUnlock(int rollsRemaining)
        {
            RollsToUnlock = rollsRemaining;
            RollsToUnlockUpdated.Dispatch();
        }
    }
}
