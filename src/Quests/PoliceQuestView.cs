/*
 * Adds a second, cop-purchase bubble on top of the dependency-building quest view, reusing the
 * base bubble's opening logic. PoliceOpenBubble chooses which animator the base _questAnimator
 * will drive before calling OpenBubble, and hides the cop panel while the normal dependency bubble
 * shows. The overridden IsOpen setter runs the close handling: it restores that panel if the cop
 * quest is still active and reports through OnCloseBubble whether the close followed a buy click.
 * ShowCopQuest, RefreshInfo and HideCopQuest fill the cop price and count texts and toggle the
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using BoardKings.Scriptables;

namespace BoardKings.Quests
{
    public class PoliceQuestView : DependencyBuildingQuestView
    {
        #region Fields

        /// <summary>
        /// Filled with the current and maximum police count, so 2 and 5 give "2/5".
        /// </summary>
        private const string COPS_AMOUNT_FORMAT = "{0}/{1}";

        [SerializeField]
        protected Animator _copQuestAnimator;

        /// <summary>
        /// Swapped into the base _questAnimator when the normal dependency bubble opens;
        /// _copQuestAnimator is used for the cop bubble.
        /// </summary>
        [SerializeField]
        protected Animator _noramlQuestAnimator;

        [SerializeField]
        private GameObject _copsQuestRoot;

        [SerializeField]
        private Text _copsText;

        [SerializeField]
        private Text _copsGemPriceText;

        [SerializeField]
        private Color _normalPriceColor;

        /// <summary>
        /// True only while the normal bubble has hidden the cop panel, so closing knows to bring
        /// the panel back.
        /// </summary>
        private bool _normalQuestDependencyBubbleOpen;
        /// <summary>
        /// True between ShowCopQuest and HideCopQuest; decides whether the cop panel returns after
        /// the normal bubble closes.
        /// </summary>
        private bool _copQuestActivated;

        /// <summary>
        /// Cleared on every PoliceOpenBubble and set by the buy button, letting the close signal
        /// tell a purchase from a plain dismissal.
        /// </summary>
        private bool _purchaseRequested;

        #endregion

        #region Signals

        public readonly Signal BuyCopClicked = new Signal();

        public readonly Signal<bool> OnCloseBubble = new Signal<bool>();

        public readonly Signal PoliceBubbleOpeningSignal = new Signal();

        #endregion

        #region Public Methods

        /// <summary>
        /// The flag is raised before dispatching and closing, so any close reported by SetIsOpen
        /// carries true until the next PoliceOpenBubble clears it.
        /// </summary>
        public void OnBuyCopButtonClicked()
        {
            _purchaseRequested = true;
            BuyCopClicked.Dispatch();
            CloseBubble();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// A fake police building shows no lock icon, upgrade icon or bubble, and the base icon
        /// logic is skipped.
        /// </summary>
        protected override void ApplyQuestIcon()
        {
            if (QuestData.UpgradeData.FakePoliceBuilding)
            {
                _lockIcon.gameObject.SetActive(false);
                _upgradeIcon.gameObject.SetActive(false);
                _bubbleRoot.SetActive(false);
                return;
            }

            base.ApplyQuestIcon();
        }

        /// <summary>
        /// The animator is chosen only when the bubble is not already open, so an open bubble keeps
        /// its animator. The signal, the flag reset and OpenBubble still run in either case.
        /// </summary>
        public void PoliceOpenBubble(bool buyCupBubble)
        {
            if (!IsOpen)
            {
                if (buyCupBubble)
                {
                    _questAnimator = _copQuestAnimator;
                }
                else
                {
                    _questAnimator = _noramlQuestAnimator;
                    _copsQuestRoot.SetActive(false);
                    _normalQuestDependencyBubbleOpen = true;
                }
            }

            PoliceBubbleOpeningSignal.Dispatch();
            _purchaseRequested = false;
            OpenBubble();
        }

        /// <summary>
        /// Assigning false first restores the hidden cop panel when needed, then dispatches
        /// OnCloseBubble, both before the base value changes. This happens on every false
        /// assignment, even if the bubble was already closed.
        /// </summary>
        protected void SetIsOpen(bool value)
        {
            if (!value)
            {
                if (_normalQuestDependencyBubbleOpen)
                {
                    _normalQuestDependencyBubbleOpen = false;
                    if (_copQuestActivated)
                        _copsQuestRoot.SetActive(true);
                }

                OnCloseBubble.Dispatch(_purchaseRequested);
            }

            base.IsOpen = value;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Forces the cop animator into its fast idle state before the panel becomes visible.
        /// </summary>
        public void ShowCopQuest(int copGemPrice, int policeCount, int maxPoliceCount, bool canAfford)
        {
            _copQuestActivated = true;
            RefreshInfo(copGemPrice, policeCount, maxPoliceCount, canAfford);
            _copQuestAnimator.SetTrigger(FAST_IDLE_HASH);
            _copsQuestRoot.SetActive(true);
        }

        public void RefreshInfo(int copGemPrice, int policeCount, int maxPoliceCount, bool canAfford)
        {
            // When the player can't afford it, the price is tinted with the NotEnoughRss color
            // from the graphic settings.
            Color gemPriceColor = canAfford ? _normalPriceColor :
                BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);

            _copsGemPriceText.text = copGemPrice.ToString();
            _copsGemPriceText.color = gemPriceColor;
            _copsText.text = String.Format(COPS_AMOUNT_FORMAT, policeCount, maxPoliceCount);
        }

        /// <summary>
        /// Clearing both flags stops a later close of the normal bubble from showing the panel
        /// again.
        /// </summary>
        public void HideCopQuest()
        {
            _copQuestActivated = false;
            _normalQuestDependencyBubbleOpen = false;
            _copsQuestRoot.SetActive(false);
        }

        #endregion
        #region Override

        /// <summary>
        /// Because the property is overridden, every assignment, including those made inside the
        /// base class, goes through SetIsOpen.
        /// </summary>
        public override bool IsOpen
        {
            get { return base.IsOpen; }
            set
            {
                SetIsOpen(value);
            }
        }

        private static int FAST_IDLE_HASH = Animator.StringToHash("fastIdle");

        #endregion
    }
}
