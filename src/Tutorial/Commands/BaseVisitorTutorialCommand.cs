/*
 * Builds simulated remote-player move messages for a tutorial visitor, tracking the visitor's tile
 * locally and wrapping around the board path.
 */
using BoardKings.Board;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.Tutorial.Server.Realtime;

namespace BoardKings.Tutorial.Commands
{
  public abstract class BaseVisitorTutorialCommand : BaseWaitForBuildingQuestCommand
  {
    protected byte _currentVisitorPosition;
    [Inject]
    public IBoardModel BoardModel { get; private set; }
    [Inject]
    public ITutorialEventProvider TutorialEventProvider { get; private set; }

    protected void ResetVisitorPosition( byte startTile )
    {
      _currentVisitorPosition = startTile;
    }

    /// <summary>
    /// The message carries the tile before the move, and the stored position advances by steps
    /// modulo PathTileCount. For example, with 20 path tiles, position 18 and 5 steps, StartTile is
    /// 18 and the new position is 3. With the default of 0 steps the position stays the same.
    /// </summary>
    protected RemotePlayerMoveMessage GeneratePlayerMove( RealTimeLandingActionType actionType,
                                                          byte steps = 0 )
    {
      byte startPosition = _currentVisitorPosition;
      _currentVisitorPosition = (byte)( ( _currentVisitorPosition + steps ) % BoardModel.PathTileCount );
      return new RemotePlayerMoveMessage
        {
          ActionType = actionType,
          StartTile = startPosition,
          StepCount = steps,
          Player = GetVisitor(),
          SenderPublicPlayerId = GetVisitorPublicId(),
          TargetPublicBoardId = BoardModel.PublicBoardId
        };
    }

    protected abstract BasePlayer GetVisitor();

    protected abstract string GetVisitorPublicId();
  }
}
