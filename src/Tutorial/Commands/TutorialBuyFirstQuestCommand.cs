/*
 * Waits for the first building-quest purchase while zooming the camera to the first upgrade. When
 * both tokened actions are done, it schedules a camera reset, shows the main button and the
 * tutorial currency display, and releases itself. Skipping only restores the button and currency
 * display.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
  public class TutorialBuyFirstQuestCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
  {
    private const float DELAY_BEFORE_CAMERA_RESET = 1f ;
    
    [Inject]
    public IDisplayManager DisplayManager { get; private set; }
    [Inject]
    public IDelayedDispatcher DelayedDispatcher { get; private set; }
    
    private string _buildingToken;
    private string _cameraToken;

    public TutorialBuyFirstQuestCommand() : base()
    {
    }

    protected override void InternalExecute()
    {
      Retain();
      // Both tokens are borrowed here before returning, so the hook waits for both the purchase
      // and the camera move.
      WaitForBuildingQuestTokened();
      StartTokenedAction(ZoomIntoFirstUpgrade);
    }

    private void ZoomIntoFirstUpgrade( string zoomToken )
    {
      DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>( this, displayer =>
      {
        StartMoveCamera( displayer.FirstUpgradeCameraDirectionData, false, () =>
        {
          FinalizeWithToken( zoomToken );
        } );
      } );
    }

    protected override void SkipStep()
    {
      EndStep();
    }

    protected override void FinishedTokenedActions()
    {
      // The reset fires one second after the step has already released itself.
      DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_CAMERA_RESET);      
      EndStep();
      Release();
    }

    private void EndStep()
    {
      // Showing pops the shared invisible engage-button state.
      ChangeMainButtonVisibility( true, false );
      DisplayManager.UseDisplayer<IMainPanelDisplayer>( this, displayer =>
                                                                {
                                                                  displayer.ShowHideCurrencyDisplay( CurrencyDisplayType.TutorialBunnies,
                                                                                                    true );
                                                                } );
    }
  }
}
