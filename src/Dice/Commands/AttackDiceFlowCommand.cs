/*
 * Runs the dice flow on an opponent's board, filling the base command's steps from the attack
 * throw response. ShowDice sends the dice results for animation, and MovePlayer hands the response
 * and the base move promise to the move signal. Once the move finishes, OnPlayerFinishedMove
 * updates jail state, resources and board position. If the response carries the player's own board
 * state, the player goes home through either the unjail path or the train trip back; otherwise
 * only the jail fine is stored. FlowEnded announces the end and a Landed event before the base
 * releases the command.
 */
using BoardKings.Analytics;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.TrainSystem.Signals;
using BoardKings.Building;
using System.Linq;
using BoardKings.Analytics.Events;
using BoardKings.Types;
using MideRel.Extensions;

namespace BoardKings.Dice.Commands
{
    /// <summary>
    /// Extends dice flow command for opponent dice logic
    /// </summary>
    public class AttackDiceFlowCommand : BaseDiceFlowCommand
    {
        #region Properties

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }

        [Inject]
        public AttackMovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public AttackMovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public AttackDiceFlowEndedSignal AttackDiceFlowEndedSignal { get; private set; }

        [Inject]
        public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; set; }
        [Inject]
        public ServerResponseAttackThrowDice ParamServerResponseThrowDice { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }
        #endregion

        #region Public Methods
        protected override void ShowDice()
        {
            ShowDiceThrowSignal.Dispatch(ParamServerResponseThrowDice.DiceResults);
        }
        
        protected override void MovePlayer()
        {
            // The listener must resolve _movePlayerPromise for the base flow to reach
            // PlayerFinishedMove and FlowEnded.
            MovePlayerSignal.Dispatch(ParamServerResponseThrowDice, _movePlayerPromise);
        }

        // Updating view & informing rest of game of results
        protected override void OnPlayerFinishedMove()
        {
            // Counts the roll only while analytics reports the player is travelling.
            ReportTravelAnalytics();

            var wasInJail = false;
            // Check for jail - when player is in opponent board inf => he is in his own
            if (ParamServerResponseThrowDice.OwnedBoardState != null)
            {
                // Read before IsInJail is cleared, so the branch below knows whether the player
                // was jailed.
                wasInJail = PlayerModel.IsInJail;
                ResourcesModel.ModifyResources(ParamServerResponseThrowDice.GainedResources);
                PlayerModel.IsInJail = false;
                if (wasInJail)
                {
                    // A jailed player goes home through the unjail signal with a list copy of the
                    // quest building upgrade data; others take the train sequence with the
                    // response's quest list.
                    UnJailPlayerToHomeSignal.Dispatch(ParamServerResponseThrowDice.OwnedBoardState, QuestModel.CopyBuildingUpgradeData().ToList());
                }
                else
                {
                    StartTravelBackToOwnBoardTrainSequenceSignal.Dispatch(ParamServerResponseThrowDice.OwnedBoardState,
                        ParamServerResponseThrowDice.QuestList);
                }
            }
            else
            {
                // The player stays on the opponent board, so only the jail fine from the response
                // is stored.
                PlayerModel.JailFine = ParamServerResponseThrowDice.JailFine;
            }
            
            MovePlayerFinishedSignal.Dispatch(ParamServerResponseThrowDice);

            PlayerDataChangedSignal.Dispatch();
            // In the own-board branch IsInJail was just set to false, so this always runs there;
            // after the fine branch it depends on the current jail state.
            if (!PlayerModel.IsInJail)
            {
                PlayerModel.CurrentOnBoardIndex = ParamServerResponseThrowDice.NewPosition;
                
                // After an unjail the index is still updated, but the hard-move signal is skipped.
                if (!wasInJail)
                {
                    PlayerHardMovedSignal.Dispatch();
                }
            }
        }

        protected override void FlowEnded()
        {
            // Dispatched before base.FlowEnded releases the command.
            AttackDiceFlowEndedSignal.Dispatch(ParamServerResponseThrowDice.DiceResults);
            BKEventService.PublishEvent(BKEventType.Landed);

            base.FlowEnded();
        }
        #endregion
        
        #region Private Methods
        private void ReportTravelAnalytics()
        {
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }
            BKAnalyticsManager.TravelStatistics.IncrementRolls();
        }
        #endregion
    }
}
