/*
 * Queue action that marks the first piggy bank on the board as damaged and announces the attack. A
 * global queue lock is taken when the action enters the queue and released once the action has
 * run.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Path.Data;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class AttackPiggyQueueAction : BasicImmediateQueueAction
    {
        private readonly IBoardModel _boardModel;
        private readonly PiggyBankAttackedSignal _piggyBankAttackedSignal;

        /// <summary>
        /// No queued action service is passed, since the action uses only its own constructor
        /// arguments.
        /// </summary>
        public AttackPiggyQueueAction(IBoardModel boardModel, PiggyBankAttackedSignal piggyBankAttackedSignal) : base(null)
        {
            _boardModel = boardModel;
            _piggyBankAttackedSignal = piggyBankAttackedSignal;
        }

        public override void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
            // The lock is released at the end of ExecuteOnce. The base class runs ExecuteOnce at
            // most once, so the lock is released once.
            remotePlayerView.RequestGlobalQueueLock();
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            BuildingTileData piggyTile = _boardModel.GetFirstBuildingByType(BuildingType.PiggyBank);
            int piggyIndex = piggyTile.BuildingIndex;
            piggyTile.BuildingData.IsDamaged = true;

            // The attack is dispatched before the lock is released, so listeners react while the
            // queue is still held.
            _piggyBankAttackedSignal.Dispatch(piggyIndex, false);
            remotePlayerView.RequestGlobalQueueRelease();
        }
    }
}
