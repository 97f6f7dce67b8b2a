/*
 * Lets tutorial steps wait for a given number of finished player moves, local or attack, or for
 * the next dice-throw request. The move wait keeps its state in fields, so only one wait is
 * tracked at a time, and a new call replaces the target count and callback.
 */
using System;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Player.Signals;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Commands
{
  public abstract class BaseWaitForThrowsTutorialCommand : BaseTutorialCommand
  {
    private int _moveCounter;
    private int _targetWaitCount;
    private Action _waitOverAction;
    private bool _isLocalMoves;

    [Inject]
    public RequestThrowDiceSignal RequestThrowDiceSignal { get; private set; }

    [Inject]
    public RequestAttackDiceThrowSignal RequestAttackDiceThrowSignal { get; private set; }

    [Inject]
    public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

    [Inject]
    public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }

    /// <summary>
    /// count should be at least 1, because the counter starts at 0 and is compared for equality
    /// after each move.
    /// </summary>
    protected void WaitForMoves( int count, Action onWaitOver = null, bool local = true )
    {
      _moveCounter = 0;
      _targetWaitCount = count;
      _waitOverAction = onWaitOver;
      _isLocalMoves = local;
      if ( _isLocalMoves )
      {
        MovePlayerFinishedSignal.AddListener( OnPlayerMoved );
      }
      else
      {
        AttackMovePlayerFinishedSignal.AddListener( OnPlayerMoved );
      }
    }

    /// <summary>
    /// Calls onMoveStarted once, when the next local (or attack) dice throw is requested.
    /// </summary>
    protected void WaitForStartMove( Action onMoveStarted, bool local = true )
    {
      if ( local )
      {
        RequestThrowDiceSignal.AddOnce( () => onMoveStarted.SafeInvoke() );
      }
      else
      {
        RequestAttackDiceThrowSignal.AddOnce( () => onMoveStarted.SafeInvoke() );
      }
    }

    /// <summary>
    /// For example, with count 2, the first move sets the counter to 1 and returns. The second
    /// reaches 2, unsubscribes from the signal chosen by _isLocalMoves, and clears the state before
    /// invoking the callback, so the callback may start a new wait.
    /// </summary>
    private void OnPlayerMoved(IDiceResultsServerResponse obj)
    {
      ++_moveCounter;
      if (_moveCounter != _targetWaitCount)
      {
        return;
      }

      if (_isLocalMoves)
      {
        MovePlayerFinishedSignal.RemoveListener(OnPlayerMoved);
      }
      else
      {
        AttackMovePlayerFinishedSignal.RemoveListener(OnPlayerMoved);
      }

      _moveCounter = 0;
      _targetWaitCount = 0;
      var currentAction = _waitOverAction;
      _waitOverAction = null;
      _isLocalMoves = false;
      currentAction.SafeInvoke();
    }
  }
}
