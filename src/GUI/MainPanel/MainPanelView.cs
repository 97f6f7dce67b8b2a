/*
 * Drives the main game screen's HUD: key, gem and population counts, the roll-refill countdown,
 * dice results and the top and bottom button groups, with button taps turned into strange signals.
 * SyncPlayerData is the entry point for resource changes. For each of the three resources it
 * starts a coroutine that counts the shown number from the old value to the new one over 0.7
 * seconds. A private UpdatableResource holds each resource's target, the number on screen and a
 * count of running count-ups. A once-per-second coroutine started in OnEnable redraws the
 * countdown from the timer, energy and refill amount handed in earlier, and several show/hide
 * methods set flags that later gate the shop and quest signals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.EngageButton;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainPanel
{
   using Utils;

   public class MainPanelView : View
   {
      #region Constants

      /// <summary>
      /// Minutes and seconds are each padded to two digits by HOUR_AND_MINUTE_FORMATTING, so 4 and
      /// 7 give "04:07".
      /// </summary>
      private const string TIMER_MORE_ROLL_IN            = "{0}:{1}";
      private const string AMOUNT_ROLL_SINGLE_RECEIVE_FORMAT = "{0} ROLL IN";
      private const string AMOUNT_ROLLS_PLURAL_RECEIVE_FORMAT = "{0} ROLLS IN";
      private const string HOUR_AND_MINUTE_FORMATTING = "00";

      /// <summary>
      /// Length of every count-up animation, in seconds.
      /// </summary>
      private const float CURRENCY_GRADUAL_CHANGE_DURATION = 0.7f;
      /// <summary>
      /// Extra waits before a population or gem count starts rising; SyncPlayerData applies them
      /// only to increases, so a decrease starts counting at once.
      /// </summary>
      private const float GAINED_POPULATION_DELAY          = 3.0f;
      private const float GAINED_PREMIUM_DELAY             = 2.1f;
      private const float DELAY_FOR_TUTORIAL_PLUS_ICON_END = 0.5f;
      #endregion

      [SerializeField]
      private CurrencyDisplayConfig[] _currencyDisplays;
      [SerializeField]
      private CashHolderController _cashHolderController;
      [SerializeField]
      private Text _tutorialBunniesLabel;
      [SerializeField]
      private Text _progressBarLabel;
      [SerializeField]
      private Text _premiumLabel;
      [SerializeField]
      private Text _throwReplenishTime;
      [SerializeField]
      private Text _throwReplenishAmount;
      [SerializeField]
      private RollsInfoView _rollsInfo;
      [SerializeField]
      private GameObject _plusButton;
      [SerializeField]
      private DiceSummaryController _diceSummaryController;
      [SerializeField]
      private Text _doubleBonusFactor;
      [SerializeField]
      private GameObject _inventoryButton;
      [SerializeField]
      private GameObject _landmarksAvatar;
      [SerializeField]
      private GameObject _questsButton;
      [SerializeField]
      private GameObject _friendsButton;
      [SerializeField]
      private GameObject _mainMenuButton;
      [SerializeField]
      private RectTransform _inventoryIconRect;
      [SerializeField]
      private Image _inventoryAvatarIcon;
      [SerializeField]
      private Animator _inventoryIndicationAnimator;
      [SerializeField]
      private GameObject _inventoryBadgeNotification;
      [SerializeField]
      private GameObject _currencyGameObject;
      [SerializeField]
      private GameObject _shopOfferHolder;

      [SerializeField]
      private UIElementPathAnimationData _badgeDisappearAnimationData;

      private List<CurrencyDisplayType> _hiddenCurrencies  = new List<CurrencyDisplayType>();

      private static readonly int InventoryNotificationIndicationTriggerName   = Animator.StringToHash("StartNotification");
      private static readonly int InventoryStartIndicationTriggerName          = Animator.StringToHash("StartUnlock");
      private static readonly int InventoryEndIndicationStateName              = Animator.StringToHash("Post Unlock");

      private static readonly int AnimationStateClose  = Animator.StringToHash("Close");

      private BKResource _playerResources;
      private PlayerData _playerData;
      private int        _maxPlayerEnergy;
      private bool       _isFreeSpins;
      /// <summary>
      /// When false, key changes no longer switch the coin icon between pulsing and idle;
      /// ToggleCashIconAnimator sets it.
      /// </summary>
      private bool        _animateKeyIcon    = true;
      private bool       _questButtonIsEnabled = true;
      private bool _shopButtonEnabled = true;
      private UpdatableResource _keysValue;
      private UpdatableResource _premiumValue;
      private UpdatableResource _scoreValue;
      /// <summary>
      /// Timer visibility recorded by SaveState; it is null when nothing is saved and is cleared
      /// once ShowHideTimer(true) has applied it.
      /// </summary>
      private bool?      _savedTimerVisibility;
      private IReadOnlyCyclicTimer _energyTimer;
      private int        _refillTick;
      /// <summary>
      /// Stays pending while any population count-up runs; the first population count-up of an
      /// overlapping series creates it and the last one to finish resolves it.
      /// </summary>
      private Promise    _populationResourceUpdated;
      private Text       _scoreLabel;
      /// <summary>
      /// Cached so the per-second countdown loop reuses one wait object instead of creating a new
      /// one each tick.
      /// </summary>
      private WaitForSeconds _secondDelay = new WaitForSeconds(1.0f);

      public readonly Signal DiceButtonClicked         = new Signal();
      public readonly Signal SecretButtonClicked       = new Signal();
      public readonly Signal OpenShopButtonClicked     = new Signal();
      public readonly Signal OpenQuestMenuButtonClicked = new Signal();
      public readonly Signal OpenInventoryButtonClicked = new Signal();
      public readonly Signal OpenLandmarksButtonClicked = new Signal();

      public RectTransform InventoryIcon
      {
         get { return _inventoryIconRect; }
      }

      public bool AdminOpenable { get; set; }

      public enum InventoryIconAnimationType
      {
         None,
         Unlock,
         Notification,
      }

      public UIElementPathAnimationData InviteBadgeAnimationData
      {
         get { return _badgeDisappearAnimationData; }
      }

      /// <summary>
      /// Lets callers wait until the population counter has finished counting; before any
      /// population count-up has run, it hands out an already resolved promise.
      /// </summary>
      public RSG.IPromise PopulationResourceUpdated
      {
         get
         {
            if (_populationResourceUpdated == null)
            {
               _populationResourceUpdated = new Promise();
               _populationResourceUpdated.Resolve();
            }
            return _populationResourceUpdated;
         }
      }

      protected override void Awake()
      {
         base.Awake();

         // The cash holder is initialised before ResetResources, which pushes the starting key
         // value into it.
         _cashHolderController.Init();
         _cashHolderController.SetCoinsIdle();
         ResetResources();
      }

      /// <summary>
      /// Creates fresh resources whose values start at zero and shows those zeros; the score label
      /// starts as the progress bar label until ShowHideCurrency switches it.
      /// </summary>
      private void ResetResources()
      {
         _keysValue = new UpdatableResource(ResourceChangeIndicator.ResourceType.Keys);
         _premiumValue = new UpdatableResource(ResourceChangeIndicator.ResourceType.Gems);
         _scoreValue = new UpdatableResource(ResourceChangeIndicator.ResourceType.Population);

         _cashHolderController.HandleKeys(_keysValue.Value);
         _premiumLabel.text = _premiumValue.Value.ToString();
         _scoreLabel = _progressBarLabel;
         _scoreLabel.text = _scoreValue.Value.ToString();
      }

      /// <summary>
      /// Order matters here: StartCoroutine runs each coroutine up to its first yield right away.
      /// UpdateResourceGradually therefore reads the old Value before the assignments at the end
      /// overwrite it with the new target. If the assignments came first, every coroutine would see
      /// no change and exit at once.
      /// </summary>
      public void SyncPlayerData(BKResource playerResources, PlayerData playerData)
      {
         _playerResources = playerResources;
         _playerData = playerData;
         long keys = _playerResources.Keys;
         int premium = _playerResources.PremiumCurrency;
         int score = _playerData.Score;

         // Only gains are delayed; for example, gems going from 50 to 60 wait 2.1 s before
         // counting up, while a drop to 40 starts at once.
         float premiumDelay = premium > _premiumValue.Value ? GAINED_PREMIUM_DELAY : 0f;
         float scoreDelay = score > _scoreValue.Value ? GAINED_POPULATION_DELAY : 0f;

         // Checked against the old key value before the coroutines start, so the coins pulse only
         // when keys actually change.
         if (_keysValue.Value != keys && _animateKeyIcon)
            _cashHolderController.SetCoinsPulsing();

         StartCoroutine(UpdateResourceGradually(_keysValue,     keys,    _cashHolderController.HandleKeys, 0f));
         StartCoroutine(UpdateResourceGradually(_premiumValue,  premium, HandlePremiums,                   premiumDelay));
         StartCoroutine(UpdateResourceGradually(_scoreValue,    score,   HandleScore,                     scoreDelay));

         _keysValue.Value = keys;
         _premiumValue.Value = premium;
         _scoreValue.Value = score;
      }

      private void HandleScore(long score)
      {
         _scoreLabel.text = StringFormattingUtils.GetCommaCurrency(score);
      }

      private void HandlePremiums(long premium)
      {
         _premiumLabel.text = StringFormattingUtils.GetCommaCurrency(premium);
      }

      /// <summary>
      /// Stores the timer and the per-tick refill amount for the per-second refresh, and redraws
      /// the label now instead of waiting up to a second.
      /// </summary>
      public void UpdateNextRollTime(IReadOnlyCyclicTimer energyTimer, int refillTick)
      {
         _energyTimer = energyTimer;
         _refillTick = refillTick;
         UpdateNextRollLabel();
      }

      public void RescaleCurrencyGameObject(float scale)
      {
         _currencyGameObject.transform.localScale = new Vector3(scale, scale, scale);
      }

      public void SetMaxEnergy(int maxEnergy)
      {
         _maxPlayerEnergy = maxEnergy;
      }

      /// <summary>
      /// Counts the label from the resource's previous target to newValue. UpdatingStart seeds
      /// IntermediateValue from Value only when no other count-up for this resource is running.
      /// Otherwise this coroutine adds its own difference on top of whatever the running one shows.
      /// Example: a count from 100 to 150 is at 120 when a sync to 200 arrives; the second
      /// coroutine adds 50 while the first adds its remaining 30, ending at 200.
      /// </summary>
      private IEnumerator UpdateResourceGradually(UpdatableResource updatableResource, long newValue, System.Action<long> setValue, float delay)
      {
         long oldValue = updatableResource.Value;
         if (oldValue == newValue) yield break;

         // Only the first population count-up of an overlapping series replaces the promise, so
         // waiters hold one promise that resolves after the last count-up.
         if (updatableResource.ResourceType == ResourceChangeIndicator.ResourceType.Population
          && !updatableResource.IsUpdating)
         {
            _populationResourceUpdated = new Promise();
         }

         updatableResource.UpdatingStart();

         setValue.SafeInvoke(updatableResource.IntermediateValue);
         if (updatableResource.ResourceType == ResourceChangeIndicator.ResourceType.Keys && _animateKeyIcon)
            _cashHolderController.SetCoinsPulsing();

         // The label already shows the starting value during the delay, and the coins already
         // pulse.
         if (delay > 0) yield return new WaitForSeconds(delay);

         float time = 0f;
         long differenceAmount = newValue - oldValue;
         long progressValue = 0;
         float progressPrecentage = 0;
         float previousProgressPrecentage = 0;
         long previousProgressValue = 0;

         // Each frame adds only the growth since the previous frame, so overlapping coroutines on
         // one resource stack their deltas instead of overwriting each other. Example: a
         // difference of 10 at fraction 0.55 gives progressValue 5 after the long cast truncates,
         // and the frame adds 5 minus what was already added.
         while (time < CURRENCY_GRADUAL_CHANGE_DURATION)
         {
            time += Time.deltaTime;
            float timeFraction = time / (CURRENCY_GRADUAL_CHANGE_DURATION);

            // Mathf.Lerp clamps the fraction to 1, so the frame that pushes time past the duration
            // reaches the full difference.
            progressPrecentage = Mathf.Lerp(0f, 1f, timeFraction);
            progressValue = (long)(differenceAmount * progressPrecentage);

            if (progressPrecentage > previousProgressPrecentage)
            {
               updatableResource.IntermediateValue += progressValue - previousProgressValue;
               setValue.SafeInvoke(updatableResource.IntermediateValue);
               previousProgressValue = progressValue;
               previousProgressPrecentage = progressPrecentage;
            }
            yield return new WaitForEndOfFrame();
         }

         setValue.SafeInvoke(updatableResource.IntermediateValue);
         if (_animateKeyIcon)
            _cashHolderController.SetCoinsIdle();
         updatableResource.UpdatingDone();

         if (updatableResource.ResourceType == ResourceChangeIndicator.ResourceType.Population
             && !updatableResource.IsUpdating)
         {
            _populationResourceUpdated.Resolve();
         }

         // Finishes on this call's exact target.
         setValue.SafeInvoke(newValue);
         yield return null;
      }

      /// <summary>
      /// With AdminOpenable set, a tap on the keys display raises the secret signal instead of
      /// going to the shop.
      /// </summary>
      public void KeysClicked()
      {
         if (AdminOpenable == false)
         {
            OpenShopClicked();
         }
         else
         {
            SecretButtonClicked.Dispatch();
         }
      }

      /// <summary>
      /// Does nothing while EnableDisableShop(false) is in effect.
      /// </summary>
      public void OpenShopClicked()
      {
         if (!_shopButtonEnabled)
         {
            return;
         }
         OpenShopButtonClicked.Dispatch();
      }

      public void SetInventoryIcon(Sprite flatAvatar)
      {
         _inventoryAvatarIcon.sprite = flatAvatar;
      }

      protected override void OnEnable()
      {
         base.OnEnable();

         StartCoroutine(UpdateNextRollLabelRoutine());
      }

      /// <summary>
      /// OnEnable starts one of these loops each time the view is enabled; the loop redraws the
      /// countdown and then waits one second.
      /// </summary>
      private IEnumerator UpdateNextRollLabelRoutine()
      {
         while (true)
         {
            UpdateNextRollLabel();
            yield return _secondDelay;
         }
      }

      /// <summary>
      /// Shows the countdown only while energy is below the maximum from SetMaxEnergy. It depends
      /// on SyncPlayerData and UpdateNextRollTime having supplied resources and a timer. Example: 4
      /// minutes 7 seconds to the next tick with a refill of 3 reads "04:07" and "3 ROLLS IN"; a
      /// refill of exactly 1 uses the singular text.
      /// </summary>
      private void UpdateNextRollLabel()
      {
         if (_playerResources.Energy < _maxPlayerEnergy)
         {
            var timeToNextRoll = _energyTimer.TimeToNextTick;
            int minutes = timeToNextRoll.Minutes;
            int seconds = timeToNextRoll.Seconds;
            _throwReplenishTime.text = string.Format(TIMER_MORE_ROLL_IN, minutes.ToString(HOUR_AND_MINUTE_FORMATTING), seconds.ToString(HOUR_AND_MINUTE_FORMATTING));
            _throwReplenishAmount.text = string.Format(_refillTick == 1 ? AMOUNT_ROLL_SINGLE_RECEIVE_FORMAT : AMOUNT_ROLLS_PLURAL_RECEIVE_FORMAT, _refillTick);
            _rollsInfo.ShowTimer(true);
         }
         else
         {
            _rollsInfo.ShowTimer(false);
         }
      }

      public void SetRollsInfoType(EnergySettings energySettings)
      {
         _rollsInfo.SetRollsInfoType(energySettings);
      }

      /// <summary>
      /// When a value was saved, showing the timer applies the saved visibility instead, so a timer
      /// that was hidden at SaveState stays hidden. Hiding leaves the saved value in place for a
      /// later show.
      /// </summary>
      public void ShowHideTimer(bool show)
      {
         InternalShowHideTimer(show);

         if (show && _savedTimerVisibility.HasValue)
         {
            RestoreTimerVisibility();
         }
      }

      private void RestoreTimerVisibility()
      {
         if (!_savedTimerVisibility.HasValue)
         {
            return;
         }

         InternalShowHideTimer(_savedTimerVisibility.Value);
         _savedTimerVisibility = null;
      }

      private void InternalShowHideTimer(bool show)
      {
         _rollsInfo.gameObject.SafeSetActive(show);
      }

      public void ShowHideMenuButton(bool show)
      {
         InternalShowHideMenuButton(show);
      }

      private void InternalShowHideMenuButton(bool show)
      {
         _mainMenuButton.SafeSetActive(show);
      }

      /// <summary>
      /// Toggles only the first configured display of this type and records which types are hidden.
      /// The type is then passed on so the score label can follow a newly shown population counter.
      /// </summary>
      public void ShowHideCurrency(CurrencyDisplayType currencyDisplay, bool show)
      {
         foreach (var currencyDisplayConfig in _currencyDisplays)
         {
            if (currencyDisplayConfig.Type == currencyDisplay)
            {
               if (!show)
               {
                  if (!_hiddenCurrencies.Contains(currencyDisplay))
                  {
                     _hiddenCurrencies.Add(currencyDisplay);
                  }
               }
               else
               {
                  _hiddenCurrencies.Remove(currencyDisplay);
               }

               currencyDisplayConfig.Target.gameObject.SafeSetActive(show);
               break;
            }
         }
         SetCurrentPopulationCounter(currencyDisplay, show);
      }

      /// <summary>
      /// Only showing TutorialBunnies or ProgressBar moves the score label. Later count-ups write
      /// to whichever label was picked last, and that label is refreshed with the current target
      /// right away.
      /// </summary>
      private void SetCurrentPopulationCounter(CurrencyDisplayType currencyDisplay, bool show)
      {
         if (show)
         {
            if (currencyDisplay == CurrencyDisplayType.TutorialBunnies)
            {
               _scoreLabel = _tutorialBunniesLabel;
            }
            else if (currencyDisplay == CurrencyDisplayType.ProgressBar)
            {
               _scoreLabel = _progressBarLabel;
            }
            _scoreLabel.text = _scoreValue.Value.ToString();
         }
      }

      /// <summary>
      /// Resets the coins to idle first. The flag it stores is what SyncPlayerData and the count-up
      /// check before pulsing or idling the coins.
      /// </summary>
      public void ToggleCashIconAnimator(bool enable)
      {
         _cashHolderController.SetCoinsIdle();
         _cashHolderController.EnableCoinsAnimator(enable);
         _animateKeyIcon = enable;
      }

      public void ShowHideInventoryButton(bool show)
      {
         _inventoryButton.SafeSetActive(show);
      }

      /// <summary>
      /// Swaps the inventory avatar for the landmarks avatar; because ButtonClicked checks the
      /// landmarks avatar, the same button then raises the landmarks signal.
      /// </summary>
      public void SetLandmarksButtonActive(InventoryIconAnimationType animationType)
      {
         _inventoryAvatarIcon.gameObject.SafeSetActive(false);
         _landmarksAvatar.SafeSetActive(true);

         PlayInventoryIndication(animationType);
      }

      /// <summary>
      /// The friends button shows only when both flags are true.
      /// </summary>
      public void ShowHideBottomButtons(bool show, bool showFriendIcon)
      {
         ShowHideInventoryButton(show);
         ShowHideQuestButton(show);
         ShowHideFriendsButton(show && showFriendIcon);
      }

      public void ShowHideTopUI(bool show, bool showMenuButton)
      {
         _currencyGameObject.SafeSetActive(show);
         _shopOfferHolder.SafeSetActive(show);
         InternalShowHideMenuButton(showMenuButton);
      }

      public void ShowHideFriendsButton(bool show)
      {
         _friendsButton.SafeSetActive(show);
      }

      /// <summary>
      /// The stored flag also gates OpenQuestMenuPanel, so a hidden quest button raises no signal.
      /// </summary>
      public void ShowHideQuestButton(bool show)
      {
         _questButtonIsEnabled = show;
         _questsButton.SafeSetActive(show);
      }

      public void EnableDisableShop(bool enable)
      {
         _shopButtonEnabled = enable;
      }

      /// <summary>
      /// Hides the badge while the icon animates. If the animator carries a BasicAnimationState
      /// behaviour, the badge returns once the Post Unlock state's exit promise resolves; otherwise
      /// it returns at once. None leaves everything, the badge included, untouched.
      /// </summary>
      public void PlayInventoryIndication(InventoryIconAnimationType animationType)
      {
         if (animationType == InventoryIconAnimationType.None)
            return;

         _inventoryBadgeNotification.SafeSetActive(false);

         int triggerName = animationType == InventoryIconAnimationType.Notification ? InventoryNotificationIndicationTriggerName : InventoryStartIndicationTriggerName;

         _inventoryIndicationAnimator.SetTrigger(triggerName);
         var exitBehaviour = _inventoryIndicationAnimator.GetBehaviour<BasicAnimationState>();

         if (exitBehaviour == null)
         {
            _inventoryBadgeNotification.SafeSetActive(true);
            return;
         }

         exitBehaviour.GetExitPromise(InventoryEndIndicationStateName)
                      .Then(() => _inventoryBadgeNotification.SafeSetActive(true));
      }

      /// <summary>
      /// With no bonus factor, the label keeps its previous text; the returned promise comes from
      /// the dice summary controller.
      /// </summary>
      public strange.extensions.promise.api.IPromise ShowDiceResult(List<byte> diceResults, bool isDouble, int? doubleBonusFactor)
      {
         if (doubleBonusFactor.HasValue)
         {
            _doubleBonusFactor.text = doubleBonusFactor.Value.ToString();
         }
         return _diceSummaryController.ShowDiceResult(diceResults, isDouble);
      }

      public void HideDiceResult()
      {
         _diceSummaryController.EndDoubleAnimation();
      }

      public void OpenQuestMenuPanel()
      {
         if (_questButtonIsEnabled)
         {
            OpenQuestMenuButtonClicked.Dispatch();
         }
      }

      /// <summary>
      /// Pairs with ShowHideTimer(true), which applies and then clears this value.
      /// </summary>
      public void SaveState()
      {
         _savedTimerVisibility = _rollsInfo.gameObject.activeSelf;
      }

      public void ShowHideStoreButton(bool show)
      {
         _plusButton.SafeSetActive(show);
      }

      /// <summary>
      /// Goes by which avatar SetLandmarksButtonActive left visible.
      /// </summary>
      public void ButtonClicked()
      {
         if (_landmarksAvatar.activeSelf == true)
         {
            OpenLandmarks();
         }
         else
         {
            OpenInventory();
         }
      }

      private void OpenInventory()
      {
         OpenInventoryButtonClicked.Dispatch();
      }

      private void OpenLandmarks()
      {
         OpenLandmarksButtonClicked.Dispatch();
      }

      /// <summary>
      /// Per-resource state for the count-ups: Value is the latest target, IntermediateValue is the
      /// number on screen, and _runningCoroutines counts overlapping coroutines.
      /// </summary>
      private class UpdatableResource
      {
         private int _runningCoroutines;
         public UpdatableResource(ResourceChangeIndicator.ResourceType resource)
         {
            ResourceType = resource;
         }

         public long Value { get; set; }
         public long IntermediateValue { get; set; }
         public ResourceChangeIndicator.ResourceType ResourceType { get; private set; }
         public bool IsUpdating
         {
            get { return _runningCoroutines > 0; }
         }

         public void UpdatingStart()
         {
            // Only the first of overlapping count-ups resets the on-screen value to the last
            // target; later ones keep counting from where the screen is.
            if (_runningCoroutines <= 0)
            {
               _runningCoroutines = 0;
               IntermediateValue = Value;
            }
            _runningCoroutines++;
         }

         public void UpdatingDone()
         {
            _runningCoroutines--;
            // Clamped so the count never goes below zero.
            if (_runningCoroutines < 0)
            {
               _runningCoroutines = 0;
            }
         }
      }
   }
}
