/*
 * Keeps the command alive with Retain and starts the building-quest wait before the tokened camera
 * move to the police car. FinishedTokenedActions then resets the camera and calls Release.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;

namespace BoardKings.Tutorial.Commands
{
  /// <summary>
  /// Shows the police car, then waits until the player has bought the police station quest.
  /// </summary>
  public class TutorialWaitForPoliceQuestCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
  {
    [Inject]
    public IDisplayManager DisplayManager { get; private set; }

    protected override void InternalExecute()
    {
      Retain();
      WaitForBuildingQuestTokened();
      StartTokenedAction( ShowPoliceCar );
    }

    private void ShowPoliceCar( string token )
    {
      DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>( this, displayer =>
      {
        // The token is finalized only when the camera move completes, so the camera reset and
        // Release come after the move.
        StartMoveCamera( displayer.PoliceCarCameraDirectionData, false, () => FinalizeWithToken( token ) );
      } );
    }

    protected override void FinishedTokenedActions()
    {
      ReturnCameraToDefault();
      Release();
    }

    protected override void SkipStep()
    {
    }
  }
}
