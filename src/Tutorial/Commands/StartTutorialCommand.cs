/*
 * Runs the opening tutorial step. It retains itself, applies game settings and reports the
 * tutorial start, then hides the main panel, quests, main player, board path visuals, shop and
 * main button, and limits popups to a short allowed list. The camera is placed at the first
 * configured stop and panned to the next, then the tutorial box opens. A board message stays for
 * its appear time before the tutorial displayer is returned and the command released.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.ChooseAvatarPanel;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.TutorialPanel;
using BoardKings.GameSettings;
using BoardKings.LayoutTransition;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using RSG;
using UnityEngine;


namespace BoardKings.Tutorial.Commands
{
  public class StartTutorialCommand : BaseTutorialCommand, IDisplayBorrower
  {
    private const string START_TUTORIAL_MESSAGE = "THIS IS YOUR BOARD";
    private const float START_TUTORIAL_MESSAGE_APPEAR_TIME = 3.5f;
    private const float CAMERA_PAN_DURATION = 5f;

    [Inject]
    public IDisplayManager DisplayManager { get; private set; }

    [Inject]
    public IDelayedDispatcher DelayedDispatcher { get; private set; }

    [Inject]
    public ShowPopupSignal ShowPopupSignal { get; private set; }

    [Inject]
    public IGameSettingsModel GameSettingsModel { get; set; }

    [Inject]
    public ITransitionSequenceService TransitionSequenceService { get; private set; }

    /// <summary>
    /// Borrowed in StartStep and held until EndStep, so the step can show its message after the box
    /// opens.
    /// </summary>
    private ITutorialDisplayer _tutorialDisplayer;
    /// <summary>
    /// Index of the next entry in StartTutorialCameraDirectionData. PlaceCameraToStart uses entry 0
    /// and moves the index to 1, which PanCameraAction then targets.
    /// </summary>
    private int _lastCameraStepIndex;

    /// <summary>
    /// These popups are re-enabled after DisablePopups turns all popups off.
    /// </summary>
    private static readonly PopupType[] AllowedPopups = new PopupType[]
      {
        PopupType.NoConnection, PopupType.BreakingChanges, PopupType.SomethingWrong,
        PopupType.EnterName, PopupType.Exit,
      };

    public StartTutorialCommand()
    {
    }

    protected override void InternalExecute()
    {
      // Keeps the command alive through the pan, box opening and message; Release runs in
      // EndStepOne.
      Retain();
      GameSettingsModel.LoadAndApply();
      
      ReportToAnalytics( new BKAnalyticsEventTutorial( TutorialEventType.TutorialStart ) );
      StartTutorial();
    }

    private void StartTutorial()
    {
      StartStep();
      PlaceCameraToStart();
      TransitionSequenceService.OpenBoxFlowStartedSignal.Dispatch();

      // Need to borrow the displayer already in order to init it with its boxes
      var boardDisplayer = DisplayManager.BorrowDisplayer<IBoardDisplayer>( this );
      boardDisplayer.InitializeTutorialLayoutBox();

      // The box opens only after the pan resolves, and the flow-ended signal and displayer return
      // follow the box opening.
      PanCameraAction( CAMERA_PAN_DURATION ).Then( () =>
      {
        boardDisplayer.OpenTutorialBox().Then( () =>
        {
          _tutorialDisplayer.ShowMessage( START_TUTORIAL_MESSAGE, TextAnchor.LowerCenter, START_TUTORIAL_MESSAGE_APPEAR_TIME );

          TransitionSequenceService.OpenBoxFlowEndedSignal.Dispatch();
          DisplayManager.ReturnDisplayer( boardDisplayer, this );
          EndStepOne();
        } );
      } );
    }

    private void EndStepOne()
    {
      // Waits the same 3.5 seconds the message is shown before returning the tutorial displayer
      // and releasing.
      DelayedDispatcher.Dispatch(() => 
      {            
        EndStep();
        Release();
      }, START_TUTORIAL_MESSAGE_APPEAR_TIME);
    }
    
    private void StartStep()
    {
      _tutorialDisplayer = DisplayManager.BorrowDisplayer<ITutorialDisplayer>( this );
      
      HideMainPanel();
      HideQuestPanel();
      HideMainPlayer();
      HideOnBoardVisuals();
      DisableShopPanel();
      // Pushes the shared invisible engage-button state with Immediately set; later steps pop it
      // to show the button.
      ChangeMainButtonVisibility( false, true );
      DisablePopups();
    }

    private void HideOnBoardVisuals()
    {
      DisplayManager.UseDisplayer<ITilesDisplayer>( this, displayer =>
        {
          displayer.ChangePathTilesVisualsVisibility( false );
        } );
    }

    private void PlaceCameraToStart()
    {
      DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>( this, displayer =>
      {
        StartMoveCamera( displayer.StartTutorialCameraDirectionData[ _lastCameraStepIndex ], true );
        ++_lastCameraStepIndex;
      } );
    }

    private IPromise PanCameraAction( float duration )
    {
      var promise = new Promise();
      DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>( this, displayer =>
      {
        // There is no camera stops set so it is not actual pan, code handling this.
        if ( displayer.StartTutorialCameraDirectionData.Length <= _lastCameraStepIndex )
        {
          promise.Resolve();
          return;
        }
        StartMoveCamera( displayer.StartTutorialCameraDirectionData[ _lastCameraStepIndex ], false, () =>
            {
              promise.Resolve();
            }, duration );
      } );
      return promise;
    }
    
    private void DisableShopPanel()
    {
      var shopPanelDisplayer = DisplayManager.BorrowDisplayer<IShopPanelDisplayer>(this);
      shopPanelDisplayer.IsActive = false;
      DisplayManager.ReturnDisplayer<IShopPanelDisplayer>(shopPanelDisplayer, this);
    }

    private void HideMainPlayer()
    {
      var mainPlayer = DisplayManager.BorrowDisplayer<IMainPlayerDisplayer>(this);
      mainPlayer.Hide();

      DisplayManager.ReturnDisplayer<IMainPlayerDisplayer>(mainPlayer, this);
    }

    private void HideQuestPanel()
    {
      var questPanelDisplayer = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>( this );
      // Big, auto-hovering quests are set before hiding, so they apply when the panel shows again;
      // TutorialCollectJailFineCommand later turns BigQuests off.
      questPanelDisplayer.AutoHoverQuests = true;
      questPanelDisplayer.BigQuests = true;
      questPanelDisplayer.Hide();

      DisplayManager.ReturnDisplayer<IQuestPanelDisplayer>( questPanelDisplayer, this );
    }

    private void HideMainPanel()
    {
      var mainPanelDisplayer = DisplayManager.BorrowDisplayer<IMainPanelDisplayer>( this );
      // Every CurrencyDisplayType value is hidden; TutorialBuyFirstQuestCommand later shows
      // TutorialBunnies again.
      foreach ( CurrencyDisplayType currencyDisplayType in Enum.GetValues( typeof( CurrencyDisplayType ) ) )
      {
        mainPanelDisplayer.ShowHideCurrencyDisplay( currencyDisplayType, false );
      }
      mainPanelDisplayer.HideAll();
      mainPanelDisplayer.ShowHideMenuButton( false );
      mainPanelDisplayer.ShowHideStoreButton( false );
      mainPanelDisplayer.SetTimerActive( false );
      DisplayManager.ReturnDisplayer<IMainPanelDisplayer>( mainPanelDisplayer, this );
    }
    
    private void DisablePopups()
    {
      var popupManagerRef = DisplayManager.BorrowDisplayer<IPopupManagerDisplayer>(this);
      // DisableAll must come before the loop, or it would undo the re-enabled popups.
      popupManagerRef.DisableAll();
      
      foreach (var popupType in AllowedPopups)
      {
        popupManagerRef.EnablePopup(popupType);
      }
      
      DisplayManager.ReturnDisplayer<IPopupManagerDisplayer>(popupManagerRef, this);
    }

    private void EndStep()
    {
      DisplayManager.ReturnDisplayer( _tutorialDisplayer, this );
      _tutorialDisplayer = null;
    }
    
    /// <summary>
    /// Applies the same hidden-UI and popup state and returns the tutorial displayer at once, with
    /// no camera move, box, message or retain.
    /// </summary>
    protected override void SkipStep()
    {
      StartStep();
      EndStep();
    }
  }
}
