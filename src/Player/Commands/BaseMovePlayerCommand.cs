/*
 * Template for commands that move the player. Execute sums the dice and builds the move from the
 * player's current board index through PlayerMovementHelper. It calls OnStepPerformed once per
 * generated step with a 1-based running count, then passes the finished move to OnMoveCreated.
 * Subclasses supply the dice through GetDiceResult and may override the sum or the per-step hook.
 */
namespace BoardKings.Player.Commands
{
    using System.Collections.Generic;
    using MideRel.Extensions;
    using Helpers;
    using BoardKings.Board;
    using strange.extensions.command.impl;

    public abstract class BaseMovePlayerCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        public override void Execute()
        {
            var tilesTraversedAmount = GetTileTranveresedAmount(GetDiceResult());
            int startTileIndex = this.PlayerModel.CurrentOnBoardIndex;
            PlayerMoveData resultPlayerMoveData = PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, startTileIndex, tilesTraversedAmount);
            // The count starts at 1 for the first step; when the helper produces one step per
            // tile, the last call gets equal first and second arguments, for example 5 and 5 for a
            // total of 5.
            var tilesPassedCounter = 0;
            for (int i = 0; i < resultPlayerMoveData.Steps.Count; i++)
            {
                PlayerStepMoveData stepMoveData = resultPlayerMoveData.Steps[i];
                tilesPassedCounter++;
                OnStepPerformed(tilesPassedCounter, tilesTraversedAmount, stepMoveData);
            }

            OnMoveCreated(resultPlayerMoveData);
        }

        /// <summary>
        /// By default the dice are simply added, so 3 and 4 give 7; an empty list gives 0.
        /// </summary>
        protected virtual int GetTileTranveresedAmount(IList<byte> diceResults)
        {
            int amount = 0;
            foreach (var result in diceResults)
            {
                amount += result;
            }

            return amount;
        }

        protected virtual void OnStepPerformed(int tilesTraversedAmount, int totalToTraverse, PlayerStepMoveData currentStepData)
        { }

        protected abstract void OnMoveCreated(PlayerMoveData resultPlayerMoveData);

        protected abstract IList<byte> GetDiceResult();
    }
}
