/*
 * Command that applies an injected score delta to whoever owns the board being viewed. On the
 * player's own board, it changes PlayerModel.Score and dispatches PlayerDataChangedSignal.
 * Otherwise it changes the board owner's Score and dispatches BoardDataUpdatedSignal.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Player.Remote.Commands
{
    public class ModifyCurrentBoardOwnerScoreCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        /// <summary>
        /// The score change, received as the command's injected parameter. It may be negative.
        /// </summary>
        [Inject]
        public int ParamScoreDelta { get; private set; }

        public override void Execute()
        {
            if (BoardModel.IsOwnBoard)
            {
                PlayerModel.Score += ParamScoreDelta;
                PlayerDataChangedSignal.Dispatch();
            }
            else
            {
                BoardModel.BoardOwner.Score += ParamScoreDelta;
                BoardDataUpdatedSignal.Dispatch();
            }
        }
    }
}
