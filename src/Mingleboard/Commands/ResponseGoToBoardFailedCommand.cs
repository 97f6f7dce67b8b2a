/*
 * Handles a failed go-to-board response by sending the player back to the own board, but only when
 * the result is InvalidRequest.
 */
using System.Linq;
using BoardKings.Board;
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.TrainSystem.Signals;
using BoardKings.Mingleboard.Data;
using strange.extensions.command.impl;

namespace BoardKings.Mingleboard.Commands
{
    public class ResponseGoToBoardFailedCommand : Command
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        
        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public ServerResponseGoToBoard ParamServerResponseGoToBoard { get; private set; }

        public override void Execute()
        {
            // Any other failure result leaves the player where they are.
            if (ParamServerResponseGoToBoard.Result != ServerResponseStatusType.InvalidRequest)
            {
                return;
            }

            // Sends the board data and upgrade data, as returned by Clone and
            // CopyBuildingUpgradeData, to the travel-back listeners. These include
            // GoBackToLocalBoard in both mediators.
            StartTravelBackToOwnBoardTrainSequenceSignal.Dispatch(BoardModel.BoardData.Clone(), QuestModel.CopyBuildingUpgradeData().ToList());
        }
    }
}
