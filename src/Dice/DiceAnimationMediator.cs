/*
 * Links the dice view to game signals and registers itself as the IDiceDisplayer. A throw request
 * is passed to DiceAnimationView together with the current multiplier. Each die is marked as
 * something the population avoids until the dice land, and the result list is kept so a double
 * sound can play on landing. Bounce signals trigger sound, a pooled contact effect and an optional
 * camera shake. Inventory and dice-id changes apply a skin, falling back to the default while the
 * theme is not yet available. A new board moves the dice anchor and swaps the animation
 * recordings.
 */
using System;
using System.Collections.Generic;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Dice.Signals;
using BoardKings.Effects;
using BoardKings.GameCamera;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Rendering;
using BoardKings.Population;
using BoardKings.Services;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Types;
using BoardKings.Logs;
using BoardKings.Game.DisplayManager;
using MideRel.Logs;

namespace BoardKings.Dice
{
  public class DiceAnimationMediator : Mediator, IDiceDisplayer
  {
    /// <summary>
    /// Only hits with HitSequence below this get sound and effects; with 1, only the first hit
    /// (sequence 0) of each die does.
    /// </summary>
    private const int MAX_BOUNCE_EFFECTS_PER_DIE = 1;

    private const string LOGGER_PREFIX = "DiceAnimation";

    /// <summary>
    /// Set by ThrowDice and read by GetIsDouble once the dice land.
    /// </summary>
    private IList<byte> _lastResults;

    private MideRel.Logs.IJellyLogger _logger;

    #region Injected

    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections" />
    /// </summary>
    [Inject]
    public IInventoryModel InventoryModel { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="CoreContext.mapInjections" />
    /// </summary>
    [Inject]
    public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="CoreContext.mapInjections" />
    /// </summary>
    [Inject]
    public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="CoreContext.mapInjections" />
    /// </summary>
    [Inject]
    public IEffectManager EffectManager { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="BoardContext.mapInjections" />
    /// </summary>
    [Inject]
    public IBoardModel BoardModel { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="CoreContext.mapInjections" />
    /// </summary>
    [Inject]
    public IDisplayManager DisplayManager { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public IMultiplierService MultiplierService { get; private set; }

    [Inject]
    public IGameCameraService GameCameraService { get; private set; }
    
    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public DiceIdChangedSignal DiceIdChangedSignal { get; set; }

    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public ShowDiceThrowSignal ShowDiceThrowSignal { get; set; }

    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public DieHitGroundSignal DieHitGroundSignal { get; private set; }
    
    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public ApplyingNewBoardSignal ApplyingNewBoardSignal { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="DiceContext.mapInjections"/>
    /// </summary>
    [Inject]
    public DiceAnimationView MediatedDiceAnimationView { get; set; }
    
    [Inject] 
    public ISFXManager SFXManager { get; private set; }
    
    [Inject] 
    public IPopulationService PopulationService { get; private set; }

    [Inject] 
    public IBKEventService BKEventService { get; private set; }

    /// <summary>
    /// INJECTED in <see cref="CoreContext.mapInjections"/>
    /// </summary>
    [Inject]
    public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }

    /// <summary>
    /// INJECTED in <see cref="CoreContext.mapInjections"/> 
    /// </summary>
    [Inject]
    public IBKLoggingService BKLoggingService { get; private set; }
    
    [Inject]
    public IRootCameraController CameraController { get; private set; }
    
    /// <summary>
    /// -1 means no skin has been applied yet. _currentDiceId also lets a late theme callback tell
    /// whether its dice id is still the selected one.
    /// </summary>
    private int _currentTheme = -1;
    private int _currentDiceId = -1;

    #endregion

    #region PostConstruct

    /// <summary>
    /// Runs after injection, so the logging service and camera are available; the view receives its
    /// logger before any signal handler can use it.
    /// </summary>
    [PostConstruct]
    public void Initialize()
    {
      _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
      MediatedDiceAnimationView.Initialize(_logger, CameraController.MainCamera);
    }
    #endregion

    #region Signal callers

    public override void OnRegister()
    {
      base.OnRegister();
      InventoryDataChangedSignal.AddListener(OnInventoryChanged);
      DiceIdChangedSignal.AddListener(SetDiceSkin);
      ShowDiceThrowSignal.AddListener(ThrowDice);
      DieHitGroundSignal.AddListener(OnDieHitGround);
      ApplyingNewBoardSignal.AddListener(SetDiceByLayout); 
      DisplayManager.RegisterDisplayer<IDiceDisplayer>(this);
    }
    
    public override void OnRemove()
    {
      base.OnRemove();
      DieHitGroundSignal.RemoveListener(OnDieHitGround);
      InventoryDataChangedSignal.RemoveListener(OnInventoryChanged);
      DiceIdChangedSignal.RemoveListener(SetDiceSkin);
      ShowDiceThrowSignal.RemoveListener(ThrowDice);
      ApplyingNewBoardSignal.RemoveListener(SetDiceByLayout);
    }

    #endregion


    public void ReanchorDice(Vector3 newAnchor)
    {
      transform.position = newAnchor;
    }
    public void HideAllDice()
    {
      MediatedDiceAnimationView.HideAllDice();
    }

    /// <summary>
    /// Moves and rotates the mediator's transform to the layout's DiceLand anchor, or to the origin
    /// with no rotation when the anchor is missing. The recordings are overridden in both cases.
    /// </summary>
    public void SetDiceByLayout(SO_LayoutConnections layoutConfig)
    {
      if(layoutConfig.Layout.Anchors != null && layoutConfig.Layout.Anchors.DiceLand != null)
      {
        var anchorTransform = layoutConfig.Layout.Anchors.DiceLand;
        transform.position = anchorTransform.position;
        transform.rotation = anchorTransform.rotation;
      }
      else
      {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
      }
      
      MediatedDiceAnimationView.OverrideAnimationRecordings(layoutConfig.DiceRecordingFiles);
    }
    private void OnInventoryChanged()
    {
      // Inventory changes affect the dice skin only while the player is on their own board.
      if (!BoardModel.IsOwnBoard) return;
      SetDiceSkin(InventoryModel.SelectedDiceId);
    }

    /// <summary>
    /// If the theme is not available yet, the default skin is shown until the theme promise
    /// resolves. The loaded skin is applied only if diceId is still current. For example, selecting
    /// 5 and then 7 before theme 5 is ready makes 5's callback see 7 and skip. On failure the error
    /// is logged and the default skin stays.
    /// </summary>
    private void SetDiceSkin(int diceId)
    {
      _currentDiceId = diceId;
      _currentTheme = InventoryModel.InventoryData.GetDiceTheme(diceId).ThemeId;
      if (!ThemeAssetsProvider.IsThemeAvailable(_currentTheme))
      {
        MediatedDiceAnimationView.SetDefaultSkin();
        
        ThemeAssetsProvider.GetThemeReadyPromise(_currentTheme)
          .Then(() =>
          {
            if (diceId == _currentDiceId)
            {
              IDiceSkinAssets skinData = ThemeAssetsLoader.GetDiceSkinData(_currentTheme, diceId);
              MediatedDiceAnimationView.ApplyDiceSkin(skinData);
            }
          })
          .Catch(e =>  _logger.Log("Could not get dice bundle, staying default", LogLevelType.Error));
      }
      else
      {
        IDiceSkinAssets skinData = ThemeAssetsLoader.GetDiceSkinData(_currentTheme, diceId);
        MediatedDiceAnimationView.ApplyDiceSkin(skinData);
      }
    }


    /// <summary>
    /// The view returns a landing promise plus the dice it animates. Each die is registered as a
    /// population avoid target here and unregistered when the promise resolves. The same promise is
    /// dispatched so other listeners can wait for landing.
    /// </summary>
    private void ThrowDice(IList<byte> result)
    {
      _lastResults = result;
      KeyValuePair<Promise<DiceLandData>, List<DieView>> throwPromise = MediatedDiceAnimationView.ThrowDice(result, MultiplierService.CurrentMultiplier);
      
      foreach (DieView die in throwPromise.Value)
      {
        PopulationService.AviodEventStarted(Population.ObnoNo.PopulationAvoidType.Dice, die.transform);
      }

      throwPromise.Key
        .Then(diceLandData =>
        {
          foreach (var die in throwPromise.Value)
          {
            PopulationService.AviodEventEnded(Population.ObnoNo.PopulationAvoidType.Dice, die.transform);
          }

          DiceFinishedRolling(diceLandData);
        });

      DiceAnimationStartedSignal.Dispatch(throwPromise.Key);
    }

    private void OnDieHitGround(DieBounceData bounceData)
    {
      if (bounceData.HitSequence >= MAX_BOUNCE_EFFECTS_PER_DIE)
      {
        return;
      }

      // Random.Range with int arguments excludes the upper bound, so it returns 0 or 1 and picks
      // one of two bounce sounds evenly.
      var sfx = UnityEngine.Random.Range(0, 2) == 1 ? "DieBounce2" : "DieBounce1";
      SFXManager.Play(sfx);

      BKEventService.PublishEvent(BKEventType.DieHitGround);

      // The contact effect plays only when FXPower is present. The borrowed effect goes back to
      // the pool when its particles finish, and the camera shakes only for a positive magnitude.
      if (bounceData.FXPower != null)
      {
        DiceFxContact hitEffect = EffectManager.BorrowEffect<DiceFxContact>(  "DieBounce");

        hitEffect.OnParticlesFinish += () =>
        {
          EffectManager.ReturnBorrowedEffect(hitEffect);
        };
        
        hitEffect.SetPower(bounceData.FXPower);
        hitEffect.Play(bounceData.HitPosition, Quaternion.identity);

        if(bounceData.FXPower.ShakeData != null && bounceData.FXPower.ShakeData.Magnitude > 0)
           GameCameraService.ShakeCamera.Dispatch(bounceData.FXPower.ShakeData);
      }
    }

    /// <summary>
    /// True only for two or more results that are all equal. For example, [4, 4] is true, [4, 4, 2]
    /// is false and [6] is false.
    /// </summary>
    private bool GetIsDouble()
    {
      if (_lastResults.Count < 2)
      {
        return false;
      }

      for (var diceId = 1; diceId < _lastResults.Count; diceId++)
      {
        if (_lastResults[diceId - 1] != _lastResults[diceId])
        {
          return false;
        }
      }

      return true;
    }

    private void DiceFinishedRolling(DiceLandData diceLandData)
    {
      if (GetIsDouble())
      {
        SFXManager.Play("DiceDouble");
      }
    }

  }

  /// <summary>
  /// Carries landing positions from the view; DiceFinishedRolling receives it but uses only the
  /// stored results.
  /// </summary>
  public class DiceLandData
  {
    public List<Vector3> LandPositions;
  }

}
