/*
 * Command that applies an injected resource delta to whoever owns the board being viewed. On the
 * player's own board, the delta goes through ResourcesModel and PlayerDataChangedSignal is
 * dispatched. On another player's board, the delta is added to the board owner's Resources and
 * BoardDataUpdatedSignal is dispatched.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Player.Remote.Commands
{
    public class ModifyCurrentBoardOwnerResourcesCommand : Command
    {
        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        /// <summary>
        /// The delta to apply, received as the command's injected parameter.
        /// </summary>
        [Inject]
        public BKResource ParamResourceDelta { get; private set; }

        public override void Execute()
        {
            // The branch picks both which model is changed and which signal listeners are told.
            if (BoardModel.IsOwnBoard)
            {
                ResourcesModel.ModifyResources(ParamResourceDelta);
                PlayerDataChangedSignal.Dispatch();
            }
            else
            {
                // Adds with BKResource's + operator and writes back to the board owner's
                // Resources.
                BoardModel.BoardOwner.Resources += ParamResourceDelta;
                BoardDataUpdatedSignal.Dispatch();
            }
        }
    }
}
