/*
 * Step for collecting a jail fine. After 2 seconds it sets the player's received jail fines and
 * waits for the fine to be collected, and after 2.5 seconds it zooms the camera to the fine. Each
 * branch holds a token; when both are returned the camera is reset, and the command is released
 * only once the reset finishes. Collecting the fine, and also skipping, switches the quest panel
 * to small quests.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.Police;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
  public class TutorialCollectJailFineCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
  {
    private const float DELAY_BEFORE_CAMERA_GO_TO_COLLECT_FINE = 2.5f;
    private const float DELAY_BEFORE_COLLECT_FINE_QUEST_APPEAR = 2f;

    [Inject]
    public IDisplayManager DisplayManager { get; private set; }

    [Inject]
    public IPlayerModel PlayerModel { get; private set; }

    [Inject]
    public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
    
    [Inject]
    public IDelayedDispatcher DelayedDispatcher { get; private set; }

    /// <summary>
    /// The tokens are kept in fields because the delayed dispatches take parameterless callbacks.
    /// </summary>
    private string _zoomToJailFineToken;
    private string _policeQuestPurchaseToken;

    public TutorialCollectJailFineCommand() : base()
    {
    }

    protected override void InternalExecute()
    {
      Retain();

      // Both tokens are borrowed synchronously before either delay elapses, so the count is 2
      // before any token can return.
      StartTokenedAction(DelayedDispatcherAddJailFine);
      StartTokenedAction(DelayedDispatcherZoomToJailFine);
    }

    private void DelayedDispatcherAddJailFine(string token)
    {
      _policeQuestPurchaseToken = token;
      DelayedDispatcher.Dispatch(AddJailFine, DELAY_BEFORE_COLLECT_FINE_QUEST_APPEAR );
    }

    private void DelayedDispatcherZoomToJailFine(string token)
    {
      _zoomToJailFineToken = token;
      DelayedDispatcher.Dispatch(ZoomToJailFine, DELAY_BEFORE_CAMERA_GO_TO_COLLECT_FINE );
    }

    private void ZoomToJailFine()
    {
      DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
      {
        StartMoveCamera(displayer.JailFineCameraDirectionData, false, ZoomToJailFineDone);
      });
    }

    private void AddJailFine()
    {
      var jailFine = TutorialConsts.GetSecondVisitorJailFine();
      PlayerModel.JailFinesReceived = jailFine;
      // Announces the changed player data after the fine is written.
      PlayerDataChangedSignal.Dispatch();
      WaitForCollectJailFine( CollectJailFineDone );
    }

    private void ZoomToJailFineDone()
    {
      FinalizeWithToken(_zoomToJailFineToken);
    }

    private void CollectJailFineDone()
    {
      SetSmallQuests();
      FinalizeWithToken(_policeQuestPurchaseToken);
    }
    
    protected override void FinishedTokenedActions()
    {
      base.FinishedTokenedActions();
      // Release waits for ResetCameraToDefaultFinished through LateFinishUp.
      ReturnCameraToDefault(LateFinishUp);
    }

    private void LateFinishUp()
    {
      Release();
    }

    private void SetSmallQuests()
    {
      DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, questPanelDisplayer =>
      {
        questPanelDisplayer.BigQuests = false;
      });
    }

    protected override void SkipStep()
    {
      SetSmallQuests();
    }
  }
}
