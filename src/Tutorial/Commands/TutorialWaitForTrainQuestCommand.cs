namespace BoardKings.Tutorial.Commands
{
  /// <summary>
  /// Waits until the player has bought the train station quest that the police station handed out.
  /// </summary>
  public class TutorialWaitForTrainQuestCommand : BaseWaitForBuildingQuestCommand
  {
    protected override void InternalExecute()
    {
      Retain();
      WaitForBuildingQuestTokened();
    }

    protected override void FinishedTokenedActions()
    {
      Release();
    }

    protected override void SkipStep()
    {
    }
  }
}
