/*
 * Guides the player to build the town hall. Once the player has arrived, the main button is hidden
 * and a building-quest wait starts, while the camera zooms to the town hall. Both run under
 * tokens, and when both are back the button is shown, a camera reset is scheduled and the command
 * is released. Skipping does nothing.
 */
using BoardKings.EngageButton;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.Tutorial.Effects;
using BoardKings.TrainSystem;

namespace BoardKings.Tutorial.Commands
{

  public class TutorialBuildTownHallCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
  {
    private const float WAIT_TIME_BEFORE_LOCKING = 0.2f;
    private const float DELAY_BEFORE_CAMERA_ZOOM = 1f;
    private const float DELAY_BEFORE_CAMERA_RESET = 2.3f;

    [Inject]
    public IDelayedDispatcher DelayedDispatcher { get; private set; }

    [Inject]
    public IDisplayManager DisplayManager { get; private set; }

    [Inject]
    public ITrainSystemService TrainSystemService { get; private set; }

    public TutorialBuildTownHallCommand() : base()
    {
    }

    protected override void InternalExecute()
    {
      Retain();

      // When the run starts at this step there is no train departure to wait for, so arrival is
      // handled at once.
      if (IsFirstStep())
      {
        OnPlayerArrived();
      }
      else
      {
        TrainSystemService.FinallyDepartTrainFromLocalBoard.AddOnce(OnPlayerArrived);
      }
    }

    private void OnPlayerArrived()
    {
      // The quest-wait token is borrowed at 0.2 seconds, before the zoom token at 1 second.
      DelayedDispatcher.Dispatch(() =>
      {
        ChangeMainButtonVisibility(false);
        WaitForBuildingQuestTokened(null);
      }, WAIT_TIME_BEFORE_LOCKING);
      
      DelayedDispatcher.Dispatch(() => StartTokenedAction(ZoomIntoTownHall), DELAY_BEFORE_CAMERA_ZOOM);
    }

    /// <summary>
    /// Moves the camera. Once it is done, call FinalizeWithToken
    /// </summary>
    private void ZoomIntoTownHall(string zoomToken)
    {
      System.Action finalizeCallback = () => FinalizeWithToken(zoomToken);
      DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this,
        displayer => StartMoveCamera(displayer.TownHallCameraDirectionData, false, finalizeCallback) );
    }

    /// <summary>
    /// Called once the callbacks passed to 'StartTokenedAction' have return their token back.
    /// Exit camera mode, reopen main button and release self.
    /// </summary>
    protected override void FinishedTokenedActions()
    {
      // Release runs right away, while the camera reset still fires 2.3 seconds later through the
      // dispatcher.
      DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_CAMERA_RESET);
      ChangeMainButtonVisibility(true);
      Release();
    }

    protected override void SkipStep()
    {
    }
  }

}
