/*
 * Moves the player for a normal dice throw. The base class builds the move from the server's dice
 * results. This class fills each step with the pass-by bonuses for that tile and adds the landed
 * tile bonus and any layout quest item gain to the final step. It then dispatches
 * ShowPlayerMoveSignal with the move and the injected promise. IsMoving is set only after the move
 * has been built and dispatched.
 */
namespace BoardKings.Player.Commands
{
    using System.Collections.Generic;
    using BoardKings.Economy;
    using BoardKings.Player.Signals;
    using BoardKings.Dice.Communication;
    using strange.extensions.promise.api;
    using BoardKings.Layouts;

    public class MovePlayerCommand : BaseMovePlayerCommand
    {
        [Inject]
        public ShowPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }

        [Inject]
        public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; private set; }

        [Inject]
        public IPromise ParamMovePlayerPromise { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        public override void Execute()
        {
            base.Execute();
            this.PlayerModel.IsMoving = true;
        }

        protected override void OnStepPerformed(int tilesTraversedAmount, int totalToTraverse, PlayerStepMoveData currentStepData)
        {
            // The running count starts at 1 and PassbyBonuses at 0, so the third step reads
            // PassbyBonuses[2]; the array needs an entry for every step.
            int index = tilesTraversedAmount - 1;
            var bonusesForTile = ParamServerResponseDiceThrow.PassbyBonuses[index];
            BKResource bkResource = new BKResource();
            // All bonuses for the tile are summed, starting from an empty resource.
            foreach (var bonus in bonusesForTile)
            {
                bkResource += bonus;
            }

            currentStepData.ResourceEarned = bkResource;

            // Only the final step also earns the landed tile bonus.
            if (tilesTraversedAmount == totalToTraverse)
            {
                currentStepData.ResourceEarned += ParamServerResponseDiceThrow.LandedTileBonus;

                if (ParamServerResponseDiceThrow.NewQuestItemBalance != null && LayoutQuestService.LayoutQuestEnabled)
                {
                    // Items collected is the server's new balance minus the stored balance; a new
                    // balance of 12 against a stored 9 gives 3.
                    currentStepData.LayoutItemsCollected = ParamServerResponseDiceThrow.NewQuestItemBalance.Value -
                                                           LayoutQuestService.LayoutQuest.QuestItemsBalance;
                }
            }
        }

        protected override void OnMoveCreated(PlayerMoveData resultPlayerMoveData)
        {
            ShowPlayerMoveSignal.Dispatch(resultPlayerMoveData, ParamMovePlayerPromise);
        }

        protected override IList<byte> GetDiceResult()
        {
            return ParamServerResponseDiceThrow.DiceResults;
        }
    }
}
