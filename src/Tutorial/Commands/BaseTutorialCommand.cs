/*
 * Base for tutorial step commands: Execute saves the current sequence id as the step number, runs
 * the step or its skip path, then advances the shared counter in TutorialContext. Derived steps
 * get helpers that push and pop engage-button states, move or reset the camera through
 * GameCameraService signals, and report analytics. A token manager owned by each command lets a
 * step run several asynchronous actions and get a single FinishedTokenedActions call once all of
 * them have returned their tokens.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Tutorial.Commands
{
  public abstract class BaseTutorialCommand : Command
  {
    /// <summary>
    /// Each command instance owns its own token manager, so borrowed-token counts never mix between
    /// steps.
    /// </summary>
    private readonly ITokenManager _internalTokenManager = new TokenManager();

    [Inject]
    public ITutorialModel TutorialModel { get; private set; }

    [Inject]
    public TutorialContext TutorialContext { get; private set; }

    [Inject]
    public IEngageButtonService EngageButtonService { get; private set; }

    [Inject]
    public IGameCameraService GameCameraService { get; private set; }

    [Inject]
    public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

    protected bool IsCameraOnDefault { get; private set; }

    protected TutorialPersistentData TutorialData
    {
      get { return TutorialModel.TutorialState; }
    }

    protected ITokenManager InternalTokenManager
    {
      get { return _internalTokenManager; }
    }

    /// <summary>
    /// Steps run in sequence-id order, and ids below StartSequenceId are replayed through SkipStep.
    /// For example, with StartSequenceId 3, ids 0 to 2 skip and id 3 runs InternalExecute.
    /// </summary>
    public override void Execute()
    {
      TutorialData.CurrentStepNumber = TutorialContext.CurrentSequenceId;
      SaveTutorialData();
      if ( TutorialContext.CurrentSequenceId < TutorialContext.StartSequenceId )
      {
        SkipStep();
      }
      else
      {
        InternalExecute();
      }
      // The counter advances as soon as InternalExecute returns, even when the step retains itself
      // and keeps running. IsFirstStep is therefore only meaningful in the synchronous part of
      // InternalExecute.
      ++TutorialContext.CurrentSequenceId;
    }

    protected abstract void InternalExecute();

    protected abstract void SkipStep();

    protected bool IsFirstStep()
    {
      return TutorialContext.CurrentSequenceId == TutorialContext.StartSequenceId;
    }

    /// <summary>
    /// Hiding pushes the shared invisible state and showing pops it. The state object is created
    /// once and kept in TutorialContext, so a later step pops the same instance an earlier step
    /// pushed. Immediately is rewritten on that shared instance on every call.
    /// </summary>
    protected void ChangeMainButtonVisibility( bool isVisible, bool immediately = false )
    {
      if ( TutorialContext.HideEngageButtonState == null )
      {
        TutorialContext.HideEngageButtonState = new InvisibleEngageButtonState();
      }
      TutorialContext.HideEngageButtonState.Immediately = immediately;
      ChangeStateActivityOnMainButton( !isVisible, TutorialContext.HideEngageButtonState );
    }

    protected void ChangeMainButtonIntractability( bool isInteractive )
    {
      if ( TutorialContext.DisableButtonState == null )
      {
        TutorialContext.DisableButtonState = new DisabledEngageButtonState();
      }
      ChangeStateActivityOnMainButton( !isInteractive, TutorialContext.DisableButtonState );
    }

    /// <summary>
    /// When isActive is true the state is pushed onto the engage button; when it is false the state
    /// is popped.
    /// </summary>
    protected void ChangeStateActivityOnMainButton( bool isActive, IEngageButtonState state )
    {
      if ( isActive )
      {
        EngageButtonService.EngageButtonPushStateSignal.Dispatch( state );
      }
      else
      {
        EngageButtonService.EngageButtonPopStateSignal.Dispatch( state );
      }
    }

    protected void SaveTutorialData()
    {
      TutorialModel.SaveTutorialState();
    }

    /// <summary>
    /// Target positions are read from the transforms when the call is made. The callback is
    /// registered once, before dispatch, so it runs on the next MoveCameraFinished.
    /// </summary>
    protected void StartMoveCamera( CameraDirectionData directionData, bool immediate = false,
                                    System.Action onFinishCallback = null, float? duration = null )
    {
      if ( onFinishCallback != null )
      {
        GameCameraService.MoveCameraFinished.AddOnce( onFinishCallback );
      }

      var data = new MoveCameraData
      {
        WorldPosition = directionData.PositionTransform.position,
        LookAt = directionData.LookAtTransform.position,
        Immediate = immediate,
        Duration = duration
      };

      IsCameraOnDefault = false;
      GameCameraService.MoveCameraToPosition.Dispatch( data );
    }

    protected void ReturnCameraToDefault(System.Action onCameraReturnedCallback = null)
    {

      if (onCameraReturnedCallback != null)
      {
        GameCameraService.ResetCameraToDefaultFinished.AddOnce(onCameraReturnedCallback);
      }
      
      GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
      // The flag is set as soon as the reset is requested, before ResetCameraToDefaultFinished
      // fires.
      IsCameraOnDefault = true;
    }

    protected void ReturnCameraToDefaultImmediate()
    {
      GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
      IsCameraOnDefault = true;
    }

    #region Token

    /// <summary>
    /// The action must later pass this same token to FinalizeWithToken.
    /// </summary>
    protected string StartTokenedAction( System.Action<string> targetAction )
    {
      string token = _internalTokenManager.GetToken();
      targetAction.SafeInvoke( token );
      return token;
    }

    /// <summary>
    /// The hook runs only when no borrowed tokens remain. For example, two started actions give a
    /// count of 2: the first finalize leaves 1 and returns, and the second leaves 0 and runs
    /// FinishedTokenedActions. Every awaited action must be started before any can finish, because
    /// the hook runs each time the count reaches zero.
    /// </summary>
    protected void FinalizeWithToken( string token )
    {
      _internalTokenManager.ReturnToken( token );
      if ( _internalTokenManager.BorrowedTokenCount > 0 )
      {
        return;
      }
      FinishedTokenedActions();
    }

    protected virtual void FinishedTokenedActions()
    {

    }
    #endregion


    #region Analytics

    protected void ReportToPeopleAnalytics( BKAnalyticsComplexPeopleUpdateEvent peopleAnalyticsEvent )
    {
      BKAnalyticsManager.SendPeopleUpdate( peopleAnalyticsEvent );
    }

    protected void ReportToAnalytics( BaseBKAnalyticsSessionEvent analyticsEvent )
    {
      // workaround for report before session was started 
      if (!BKAnalyticsManager.IsInSession)
      {
        // Events are dropped, not queued, while no session is active.
        return;
      }
      BKAnalyticsManager.SendSessionEvent( analyticsEvent );
    }

    #endregion

  }
}
