/*
 * Shows one or two perk cards, takes the player's pick, plays an optional capacity animation and
 * reports the chosen perk. The mediator calls Initialize and later Play. Initialize fills the card
 * drivers from inspector perk packs and sets _selected, so clicks are ignored until AppearRoutine
 * clears it. Each click handler is guarded by _selected and dispatches PrePerkSelectionSignal. It
 * then runs animations and delays before dispatching PerkSelectedSignal with the chosen wrapper.
 * Close resets the animators, hides capacity indicators, empties the perk list and deactivates the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Signals;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;
using GameObjectUtils = BoardKings.Utils.GameObjectUtils;


namespace BoardKings.GUI.LevelUp
{
    public class LevelUpRewardPanelView : View, IScreenUIAdjustable, IUIPanel
    {
        /// <summary>
        /// Inspector entry that pairs a perk type with its sprite, text formats, colour and
        /// capacity indicator kind. The item type matters only for one-time resources.
        /// </summary>
        [Serializable]
        public class PerkPack
        {
            public UpgradePerkType Type;
            public PurchaseItemType ItemType;
            public Sprite Sprite;
            public string whyFormat;
            public string whatFormat;
            public Color whyColor;
            public LevelUpCapacityIndicatorType CapacityIndicatorType;
        }

        /// <summary>
        /// An indicator is chosen only when both its Type and its PerkType match.
        /// </summary>
        [Serializable]
        public class CapacityIndicator
        {
            public LevelUpCapacityIndicatorType Type;
            public UpgradePerkType PerkType;
            public GameObject CapacityIndicatorController;
            public Sprite CapacityIndicatorBaseSprite;
            public Sprite CapacityIndicatorSprite;
        }

        [SerializeField] private PerkUIDriver _leftPerkDriver;
        [SerializeField] private PerkUIDriver _rightPerkDriver;
        [SerializeField] private PerkUIDriver _centerPerkDriver;

        /// <summary>
        /// Fallback for cards and chosen texts when no pack matches. GetCapacityIndicator does not
        /// use it, so unmatched perks never show a capacity animation.
        /// </summary>
        [SerializeField] private PerkPack _unkownPack;

        [SerializeField] private PerkPack[] _perkPacks;
        
        [SerializeField] private CapacityIndicator[] _capacityIndicators;

        [SerializeField] private Animator _animator;
        [SerializeField] private Animator _specialAnimator;

        [SerializeField] private Text _choseNumberText;
        [SerializeField] private Text _choseMainText;
        [SerializeField] private Text _choseExtraText;

        /// <summary>
        /// Delays in seconds, each consumed by WaitForSeconds in the coroutines below.
        /// </summary>
        [SerializeField] private float _timeToClose;
        [SerializeField] private float _timeToSpecialAnimate;
        [SerializeField] private float _timeForTitleAppear;
        [SerializeField] private float _timeToShowCapacity;
        [SerializeField] private float _timeBeforeShowCapacity;
        [SerializeField] private float _timeBeforeChoosing;

        private List<PerkDataWrapper> _perks;
        /// <summary>
        /// Click lock: true blocks clicks. It is set in Initialize, cleared at the end of
        /// AppearRoutine, set again on a click and cleared in Close.
        /// </summary>
        private bool _selected;

        private readonly int SwitchHash = Animator.StringToHash("Switch");
        private readonly int ArrowsHash = Animator.StringToHash("Arrows");
        private readonly int HideArrowsHash = Animator.StringToHash("HideArrows");
        private readonly int OpenDoubleHash = Animator.StringToHash("OpenDouble");
        private readonly int OpenSingleHash = Animator.StringToHash("OpenSingle");

        public readonly Signal<LevelUpSignalContext> OpenSignal = new Signal<LevelUpSignalContext>();
        public readonly Signal CloseSignal = new Signal();
        public readonly Signal<PerkData> PerkSelectedSignal = new Signal<PerkData>();
        public readonly Signal PrePerkSelectionSignal = new Signal();

        /// <summary>
        /// A context of any other type becomes null through the cast, and the mediator ignores a
        /// null context.
        /// </summary>
        public void Open(object context)
        {
            OpenSignal.Dispatch(context as LevelUpSignalContext);
        }

        public void Close(object context)
        {
            // Rebind returns both animators to their default state, so the next open starts fresh.
            _animator.Rebind();
            _specialAnimator.Rebind();

            for (var i = 0; i < _capacityIndicators.Length; i++)
            {
                _capacityIndicators[i].CapacityIndicatorController.SafeSetActive(false);
            }

            // Replaced with an empty list rather than null.
            _perks = new List<PerkDataWrapper>();
            _selected = false;
            CloseSignal.Dispatch();
            gameObject.SetActive(false);
        }

        public void Initialize(List<PerkDataWrapper> perks)
        {
            _perks = perks;
            _animator.Rebind();
            // Update(0) applies the reset pose immediately, before the object is shown.
            _animator.Update(0);
            
            gameObject.SafeSetActive(true);
            _animator.enabled = true;

            SetupPerks();

            // Clicks stay blocked until AppearRoutine finishes its title delay.
            _selected = true;
            
            _specialAnimator.gameObject.SafeSetActive(false);
        }

        public void Play()
        {
            StartCoroutine(AppearRoutine());
        }

        private void SetupPerks()
        {
            _leftPerkDriver.gameObject.SafeSetActive(false);
            _rightPerkDriver.gameObject.SafeSetActive(false);
            _centerPerkDriver.gameObject.SafeSetActive(false);

            // Exactly two perks use the left and right cards. Any other count shows only the first
            // perk on the center card.
            if (_perks.Count == 2)
            {
                InitializePerkDriver(_leftPerkDriver, _perks[0]);
                InitializePerkDriver(_rightPerkDriver, _perks[1]);                    
            }
            else
            {
                InitializePerkDriver(_centerPerkDriver, _perks[0]);
            }
        }

        private IEnumerator AppearRoutine()
        {
            if (_perks.Count == 2)
            {
                _leftPerkDriver.Appear();
                _rightPerkDriver.Appear();
                yield return new WaitForSeconds(_timeForTitleAppear);

                // Only the two-card layout gets the arrows and the double-open trigger.
                _animator.SetTrigger(ArrowsHash);
                _animator.SetTrigger(OpenDoubleHash);
            }
            else
            {
                _centerPerkDriver.Appear();
                yield return new WaitForSeconds(_timeForTitleAppear);

                _animator.SetTrigger(OpenSingleHash);
            }

            // Clicks are accepted only from here on, after _timeForTitleAppear has passed.
            _selected = false;
        }

        private void InitializePerkDriver(PerkUIDriver perkDriver, PerkDataWrapper perkData)
        {
            var perkPack = GetPerkPack(perkData.PerkType, perkData.ItemType) ?? _unkownPack;

            var numberText = GetNumberText(perkData);
            var whatText = GetWhatText(perkPack, perkData);

            var color = perkPack.whyColor;
            // For piggy bank and one-time resource perks, the number colour comes from the amount,
            // with the pack colour as the base. Other perks use the pack's why colour.
            if (perkPack.Type == UpgradePerkType.IncreasePiggyBankCapacity ||
                perkPack.Type == UpgradePerkType.OneTimeResources)
            {
                color = perkData.Amount.DescriptionTypeForNumber().NumberColor(perkPack.whyColor);
            }
            
            // The two-character sequence backslash-n in the inspector text becomes a real line
            // break.
            perkDriver.Initialize(perkPack, color, numberText, whatText, perkPack.whyFormat.Replace("\\n", "\n"));
        }

        /// <summary>
        /// The right card always maps to _perks[1] and the left to _perks[0]. The chosen card
        /// enlarges and the other hides.
        /// </summary>
        public void ClickedRightPerk()
        {
            if (_selected)
                return;

            _selected = true;
            
            PrePerkSelectionSignal.Dispatch();

            _animator.SetTrigger(SwitchHash);
            _animator.SetTrigger(HideArrowsHash);
            StartCoroutine(SelectSidePerk(_perks[1], _rightPerkDriver, _leftPerkDriver));
        }

        /// <summary>
        /// The single-card pick fires no switch triggers and no special animation. With an
        /// indicator, the dispatch waits for its animation plus _timeToShowCapacity; without one,
        /// the perk is dispatched at once.
        /// </summary>
        public void ClickedCenterPerk()
        {
            if (_selected)
                return;

            _selected = true;
            
            PrePerkSelectionSignal.Dispatch();
            
            var selectedPerk = _perks[0];
            var capacityIndicator = GetCapacityIndicator(selectedPerk);
            if (capacityIndicator != null)
            {
                PlayCapacityIndicatorAnimation(capacityIndicator, selectedPerk.CapacityIndicatorParameters)
                    .Then(() => 
                    {
                        StartCoroutine(DelayedClose(selectedPerk, _timeToShowCapacity));
                    });
            }
            else
            {
                PerkSelectedSignal.Dispatch(selectedPerk);
            }
        }
        
        public void ClickedLeftPerk()
        {
            if (_selected)
                return;

            _selected = true;
            
            PrePerkSelectionSignal.Dispatch();

            _animator.SetTrigger(SwitchHash);
            _animator.SetTrigger(HideArrowsHash);
            StartCoroutine(SelectSidePerk(_perks[0], _leftPerkDriver, _rightPerkDriver));
        }

        /// <summary>
        /// The other card hides first, and the chosen one enlarges after _timeBeforeChoosing while
        /// the special animation starts in parallel. For example, with _timeBeforeChoosing 0.3 and
        /// _timeToClose 1 and no indicator, the perk is dispatched about 1.3 s after the click.
        /// </summary>
        private IEnumerator SelectSidePerk(PerkDataWrapper perk, PerkUIDriver selectedPerkDriver, PerkUIDriver otherPerkDriver)
        {
            otherPerkDriver.Hide();

            yield return new WaitForSeconds(_timeBeforeChoosing);

            selectedPerkDriver.Enlarge();
            
            StartCoroutine(DelayedSpecialAnimate(perk));
            
            var capacityIndicator = GetCapacityIndicator(perk);
            if (capacityIndicator != null)
            {
                // With an indicator, the wait is _timeBeforeShowCapacity, then the indicator
                // animation, then _timeToShowCapacity before dispatch.
                yield return new WaitForSeconds(_timeBeforeShowCapacity);
                
                PlayCapacityIndicatorAnimation(capacityIndicator, perk.CapacityIndicatorParameters)
                    .Then(() => 
                    {
                        StartCoroutine(DelayedClose(perk, _timeToShowCapacity));
                    });
            }
            else
            {
                StartCoroutine(DelayedClose(perk,_timeToClose));    
            }

            _selected = true;
        }

        /// <summary>
        /// The dispatch reaches the mediator, which sends the pick to the server and then closes
        /// this view.
        /// </summary>
        public IEnumerator DelayedClose(PerkDataWrapper data, float delay)
        {
            yield return new WaitForSeconds(delay);

            PerkSelectedSignal.Dispatch(data);
        }

        /// <summary>
        /// The chosen-perk texts are filled at once, but their animator object is shown only after
        /// _timeToSpecialAnimate. Here the number always uses the pack's why colour, unlike the
        /// card's amount-based colour.
        /// </summary>
        public IEnumerator DelayedSpecialAnimate(PerkDataWrapper perkData)
        {
            var perkPack = GetPerkPack(perkData.PerkType, perkData.ItemType) ?? _unkownPack;

            _choseNumberText.text = GetNumberText(perkData);
            _choseMainText.text = GetWhatText(perkPack, perkData);
            _choseExtraText.text = perkPack.whyFormat.Replace("\\n", "\n");
            _choseNumberText.color = perkPack.whyColor;
            _choseExtraText.color = perkPack.whyColor;

            yield return new WaitForSeconds(_timeToSpecialAnimate);

            _specialAnimator.gameObject.SafeSetActive(true);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            RectTransform rectTransform = transform as RectTransform;

            // The panel only ever shrinks. A ratio of 1.25 gives a scale of 0.8, while a ratio of
            // 0.8 gives 1.25, which is clamped to 1.
            float scale = Mathf.Min(1f, 1f / canvasScreenManager.GoldenAspectRatio);
            rectTransform.localScale = new Vector3(scale, scale, 1f);
        }

        private PerkPack GetPerkPack(UpgradePerkType type, PurchaseItemType itemType)
        {
            // Several packs can share the one-time resource type, so the item type must match too.
            // Other types take the first pack with a matching type.
            if (type == UpgradePerkType.OneTimeResources)
            {
                return _perkPacks.FirstOrDefault(perk => perk.Type == type && perk.ItemType == itemType);
            }
            return _perkPacks.FirstOrDefault(perk => perk.Type == type);
        }
        
        private CapacityIndicator GetCapacityIndicator(PerkDataWrapper perk)
        {
            var perkPack = GetPerkPack(perk.PerkType, perk.ItemType);
            // No configured indicators or no matching pack means no capacity animation for this
            // perk.
            if (_capacityIndicators.IsNullOrEmpty() || perkPack == null)
            {
                return null;
            }
            return _capacityIndicators.FirstOrDefault(indicator => indicator.Type == perkPack.CapacityIndicatorType && indicator.PerkType == perk.PerkType);
        }

        private IPromise PlayCapacityIndicatorAnimation(CapacityIndicator capacityIndicator, CapacityIndicatorParameters capacityIndicatorParameters)
        {
            // A missing controller counts as already finished, so the delayed close still runs.
            if (capacityIndicator.CapacityIndicatorController == null)
            {
                return Promise.Resolved();
            }
            
            var currentAmount = capacityIndicatorParameters.CurrentAmount.SafeConvertToInt();
            var newCapacity = capacityIndicatorParameters.NewCapacity.SafeConvertToInt();
            var oldCapacity = capacityIndicatorParameters.OldCapacity.SafeConvertToInt();
            
            switch (capacityIndicator.Type)
            {
                // The progress bar gets current, new and old maximums. The count animation gets
                // the old capacity and the increase; for example, old 5 and new 7 give Play(5, 2,
                // ...).
                case LevelUpCapacityIndicatorType.ProgressBar:
                    var roll = capacityIndicator.CapacityIndicatorController.GetComponent<RollsBarUIAnimation>();
                    roll.CurrentRolls = currentAmount;
                    roll.NewMaxRolls = newCapacity;
                    roll.OldMaxRolls = oldCapacity;
                    roll.gameObject.SafeSetActive(true);
                    return roll.Play();
                case LevelUpCapacityIndicatorType.Count:
                    var animation = capacityIndicator.CapacityIndicatorController.GetComponent<CapacityAnimationController>();
                    animation.gameObject.SafeSetActive(true);
                    return animation.Play(oldCapacity, newCapacity - oldCapacity, capacityIndicator.CapacityIndicatorSprite,
                        capacityIndicator.CapacityIndicatorBaseSprite);
                // Other indicator types resolve at once so the close chain continues.
                default:
                    return Promise.Resolved();
            }
        }

        private string GetNumberText(PerkDataWrapper perkData)
        {
            switch (perkData.PerkType)
            {
                // Expansion and new-layout perks show no number; every other type shows its amount
                // with an addition prefix.
                case UpgradePerkType.Expansion:
                case UpgradePerkType.NewLayout:
                    return string.Empty;
                default:
                    return perkData.Amount.GetAdditionCommaCurrencyText();
            }
        }

        private string GetWhatText(PerkPack perkPack, PerkDataWrapper perkData)
        {
            switch (perkData.PerkType)
            {
                // Only one-time resources fill the format's {0} with the item's currency name.
                // Every other type uses the format string as literal text.
                case UpgradePerkType.OneTimeResources:
                    return string.Format(perkPack.whatFormat, perkData.ItemType.GetTypeCurrency());
                default:
                    return perkPack.whatFormat;
            }
        }
    }
}
