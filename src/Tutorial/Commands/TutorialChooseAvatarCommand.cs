/*
 * Lets the player pick an avatar. The choice panel returns a promise, and on selection the id is
 * saved in tutorial data, sent as an appearance change and reported to analytics. The step stays
 * retained until the server confirms the change, then shows the main player. The skip path reuses
 * a saved avatar or picks a random available one, and applies it without waiting for a response.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.GUI.ChooseAvatarPanel;
using BoardKings.Game.DisplayManager;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.Communication;
using BoardKings.Themes.Signals;
using MideRel.Extensions;
using strange.extensions.promise.api;

namespace BoardKings.Tutorial.Commands
{
  public class TutorialChooseAvatarCommand : BaseTutorialCommand, IDisplayBorrower
  {
    [Inject]
    public IDisplayManager DisplayManager { get; private set; }

    [Inject]
    public IInventoryModel InventoryModel { get; private set; }

    [Inject]
    public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; }

    public TutorialChooseAvatarCommand() : base()
    {
    }

    protected override void InternalExecute()
    {
      Retain();
      var chooseAvatarPanelDisplayer = DisplayManager.BorrowDisplayer<IChooseAvatarPanelDisplayer>(this);
      var avatarSelected = chooseAvatarPanelDisplayer.DisplayChoice();
      // The displayer is returned right after the panel is shown, while the promise keeps the
      // selection pending.
      DisplayManager.ReturnDisplayer<IChooseAvatarPanelDisplayer>( chooseAvatarPanelDisplayer, this );

      ReportToAnalytics( new BKAnalyticsEventTutorial( TutorialEventType.TutorialChooseAvatar ) );

      avatarSelected.Then( OnAvtarSelected );
    }

    private void OnAvtarSelected(int avatarId)
    {
      // Saving before the server request lets SkipStep reuse this choice when a later run skips
      // this step.
      TutorialData.SelectedAvatar = avatarId;
      SaveTutorialData();
      // Subscribed before the request so that a confirmation dispatched during ChangeAppearence is
      // not missed.
      ResponseChangeAppearanceSuccessSignal.AddOnce(OnSelectionCompleted);
      InventoryModel.ChangeAppearence( new ChangeAppearanceData { AvatarId = avatarId }, ChangeAppearanceSourceType.Tutorial);
      ReportAvatarSelectionToAnalytics(avatarId);
    }
    
    private void ReportAvatarSelectionToAnalytics( int avatarId)
    {
      ReportToAnalytics(new BKAnalyticsEventTutorialAvatarChosen(avatarId));
      InventoryModel.RegisterAvatarDataToPeopleUpdate(avatarId);
    }

    private void OnSelectionCompleted( ServerResponseChangeAppearance response, ChangeAppearanceSourceType changeAppearanceSourceType )
    {
      EndStep();
      Release();
    }

    private void EndStep()
    {
      var mainPlayerRef = DisplayManager.BorrowDisplayer<IMainPlayerDisplayer>(this);
      mainPlayerRef.Show();
      DisplayManager.ReturnDisplayer<IMainPlayerDisplayer>(mainPlayerRef, this);
    }

    protected override void SkipStep()
    {
      // For example, a saved avatar 4 is kept; with none saved, a random id from
      // AvailableAvatarIds is stored.
      TutorialModel.TutorialState.SelectedAvatar = TutorialData.SelectedAvatar ?? TutorialModel.TutorialState.AvailableAvatarIds.GetRandom(); 
      int selectedAvatarId = (byte)TutorialModel.TutorialState.SelectedAvatar.Value;
      InventoryModel.ChangeAppearence( new ChangeAppearanceData { AvatarId = selectedAvatarId }, ChangeAppearanceSourceType.Tutorial );
      EndStep();
    }
  }
}
