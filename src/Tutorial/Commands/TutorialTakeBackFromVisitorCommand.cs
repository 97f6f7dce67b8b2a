namespace BoardKings.Tutorial.Commands
{
  /// <summary>
  /// Gives the roll back to the player and waits for the move that lands on the building the visitor occupied.
  /// </summary>
  public class TutorialTakeBackFromVisitorCommand : BaseWaitForThrowsTutorialCommand
  {
    private const int MOVES_TO_TAKE_BACK = 1;

    protected override void InternalExecute()
    {
      Retain();
      ChangeMainButtonVisibility( true );
      WaitForMoves( MOVES_TO_TAKE_BACK, Release );
    }

    protected override void SkipStep()
    {
    }
  }
}
