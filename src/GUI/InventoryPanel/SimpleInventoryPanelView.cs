/*
 * Inventory panel view that drives a scrolling strip of theme boxes and two alternating avatar
 * screens, asking its delegate for every piece of per-theme data. Initialize must run first: it
 * stores the theme count, wires the scroll controller's box-change, use and buy events, and starts
 * the content mover. When the active box changes, the hidden screen is filled for the new theme,
 * the mover slides it in, and the two screen roles swap. Show and Hide toggle the GameObject and
 * run the show/hide tween. Hide also resets the active box, so the next change is treated as the
 * first one.
 */
namespace BoardKings.GUI.InventoryPanel
{
    using BoardKings.Audio.SFX;
    using BoardKings.Economy;
    using BoardKings.GameCamera;
    using BoardKings.Inventory;
    using BoardKings.Inventory.Data;
    using BoardKings.GUI.InventoryPanel.Data;
    using BoardKings.Utils;
    using BoardKings.Utils.Animation;
    using BoardKings.Utils.GUI;
    using RSG;
    using MideRel.Extensions;
    using MideRel.Logs;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utils.GUI;
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;

    public class SimpleInventoryPanelView : View, IScreenUIAdjustable, IUIPanel
    {
        /// <summary>
        /// Trigger names and reveal-state hashes for the complete-set animation; each row's trigger
        /// is paired with that row's state hash in ShowInventoryCompleteSetAnimation.
        /// </summary>
        private const string COMPLETE_SET_FIRST_ROW_TRIGGER = "First Row";
        private const string COMPLETE_SET_SECOND_ROW_TRIGGER = "Second Row";
        private readonly int COMPLETE_SET_FIRST_ROW_REVEAL_STATE_HASH = Animator.StringToHash("CompleteSet_RevealDice_A");
        private readonly int COMPLETE_SET_SECOND_ROW_REVEAL_STATE_HASH = Animator.StringToHash("CompleteSet_RevealDice_B");

        [SerializeField]
        private InventoryScreenController _inventoryScreenOne;
        [SerializeField]
        private InventoryScreenController _inventoryScreenTwo;
        [SerializeField]
        private InventoryScrollContentController _contentController;
        [SerializeField]
        private ScrollContentMover _contentMover;
        [SerializeField]
        private PanelSimpleShowHideTweener _panelStateTweener;
        /// <summary>
        /// One complete-set animator per screen. Both are disabled in Initialize and enabled only
        /// while a reveal plays.
        /// </summary>
        [SerializeField]
        private Animator _completeSetFirstScreenAnimator;
        [SerializeField]
        private Animator _completeSetSecondScreenAnimator;
        [SerializeField]
        private GameObject _tournamentCounter;
        [SerializeField]
        private Text _tournamentCounterText;

        /// <summary>
        /// Exposes the scroll controller's snapping center transform.
        /// </summary>
        public Transform ThemeSnappingCenter
        {
            get
            {
                return _contentController.SnappingCenter;
            }
        }

        private bool _interactionDisabled;

        /// <summary>
        /// Raised by Open and Close with the context cast by `as`, so a context of any other type
        /// arrives as null.
        /// </summary>
        public readonly Signal<InventoryPanelTriggerData> OnOpenRequestedSignal = new Signal<InventoryPanelTriggerData>();
        public readonly Signal<InventoryPanelCloseData> OnCloseRequestedSignal = new Signal<InventoryPanelCloseData>();
        /// <summary>
        /// Re-dispatches the scroll controller's index only after ActiveBoxIndex has been updated.
        /// </summary>
        public readonly Signal<int> ActiveBoxChanged = new Signal<int>();

        public ISimpleInventoryPanelViewDelegate Delegate { get; set; }
        /// <summary>
        /// Setting it also toggles scrolling. While it is true, box changes and avatar or dice
        /// clicks are ignored.
        /// </summary>
        public bool InteractionDisabled
        {
            get
            {
                return _interactionDisabled;
            }
            set
            {
                _interactionDisabled = value;
                _contentController.SetScrollIntractability(!value);
            }
        }

        /// <summary>
        /// Null until the first assignment after startup or after Hide. That first assignment only
        /// refreshes in place and never slides.
        /// </summary>
        private int? _activeBoxIndex;
        public int ActiveBoxIndex
        {
            get
            {
                // Reads 0 while unset.
                return _activeBoxIndex ?? 0;
            }

            set
            {
                var prevBoxIndex = _activeBoxIndex;
                // The clamp includes _themeCount itself: with 5 themes, 7 becomes 5 and -1 becomes
                // 0.
                _activeBoxIndex = Mathf.Clamp(value, 0, _themeCount);

                // Slides only when the index really changed, this is not the first assignment, and
                // no slide is running. Otherwise the active screen is refilled in place.
                if (prevBoxIndex != _activeBoxIndex && prevBoxIndex != null && !_contentMover.IsMoving)
                {
                    // Fills the hidden screen before the slide so it already shows the new theme's
                    // data.
                    PopulateAvatarsToScreen(_currentInActiveScreen);

                    // prevBoxIndex is non-null here, so the difference is too. Moving from box 2
                    // to box 4 gives -2, which is a slide to the right.
                    int? indexDiff = prevBoxIndex - _activeBoxIndex;
                    var moveToRight = indexDiff != null && indexDiff < 0;
                    PerformScreenTransition(_currentActiveScreen, _currentInActiveScreen, moveToRight);
                }//close if
                else
                {
                    RefreshAvatars();
                }//close else
            }
        }

        /// <summary>
        /// Starts as ScreenTwo, while the inactive screen starts at the enum's default value;
        /// PerformScreenTransition swaps the two.
        /// </summary>
        private ScrollContentScreenType _currentActiveScreen = ScrollContentScreenType.ScreenTwo;
        private ScrollContentScreenType _currentInActiveScreen;

        /// <summary>
        /// Upper bound of the ActiveBoxIndex clamp, set only by Initialize.
        /// </summary>
        private int _themeCount;

        public bool IsVisible
        {
            get
            {
                return this.gameObject.activeSelf;
            }
        }

        public void BindViewToDelegate(ISimpleInventoryPanelViewDelegate viewDelegate)
        {
            this.Delegate = viewDelegate;
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _inventoryScreenOne.AdjustUIToScreenSize(canvasScreenManager);
            _inventoryScreenTwo.AdjustUIToScreenSize(canvasScreenManager);
        }

        public void Initialize(int themeCount, ISFXManager SFXManager, IResourcesModel resourcesModel)
        {
            _themeCount = themeCount;
            _completeSetFirstScreenAnimator.enabled = false;
            _completeSetSecondScreenAnimator.enabled = false;

            // Listeners are attached before the controller's own Initialize, so any events it
            // raises during setup reach this view.
            _contentController.ActiveBoxChanged.AddListener(OnActiveBoxChanged);
            _contentController.RequestThemeChange.AddListener(OnThemeChange);
            _contentController.RequestThemeBuy.AddListener(OnThemeBuyClicked);
            _contentController.Initialize(themeCount, ApplyStateToThemeBox, SFXManager, resourcesModel);
            // The mover starts on the current active screen, which is ScreenTwo at startup.
            _contentMover.Initialize(_currentActiveScreen);
        }

        public void PopulateBoxAssetsToController(int themeIndex, InventoryThemeBoxAssets boxData, BKResource? buyThemePrice)
        {
            _contentController.PopulateBoxAssetsToController(themeIndex, boxData, buyThemePrice);
        }

        public void HideThemeBox(int themeIndex)
        {
            _contentController.HideThemeBox(themeIndex);
        }

        public IPromise Show(bool showLogo, bool isInterctable, bool immediate)
        {
            // Activated before the controller's Show so the panel is live when the boxes are
            // shown.
            this.gameObject.SafeSetActive(true);
            // After a Hide, ActiveBoxIndex reads 0, so the controller opens on the first box.
            _contentController.Show(ActiveBoxIndex, showLogo, isInterctable);

            if (immediate)
            {
                return Promise.Resolved();
            }

            return AnimatedShowHideInventory(true);
        }

        public IPromise Hide(bool immediate)
        {
            SetTournamentThemeCounterVisibility(false);

            // Used with Finally, so it runs whether the tween resolves or rejects. Clearing
            // _activeBoxIndex makes the next box change refresh instead of slide.
            Action postHideAction = () =>
            {
                this._contentController.Hide();
                _activeBoxIndex = null;
                // Snaps to the state that true selects, the same state Show animates toward.
                SnapToShowHidePosition(true);
                this.gameObject.SafeSetActive(false);
            };

            if (immediate)
            {
                postHideAction.SafeInvoke();
                return Promise.Resolved();
            }

            return AnimatedShowHideInventory(false).Finally(postHideAction);
        }

        public void SetTournamentThemeCounterVisibility(bool isVisible)
        {
            _tournamentCounter.SafeSetActive(isVisible);
        }

        public void PlayBuyThemeEffect(int newSelected, bool isThemeChanged)
        {
            _contentController.PlayBuyThemeEffect(newSelected, isThemeChanged);
        }

        public void SetTournamentThemeCounterTime(TimeSpan timeLeft)
        {
            _tournamentCounterText.text = StringFormattingUtils.ToTimerDisplayFormat(timeLeft, true);
        }

        private IPromise AnimatedShowHideInventory(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }

        public void SnapToThemeIndex(int themeIndex)
        {
            _contentController.SnapToIndex(themeIndex);
        }

        public void OpenNewTheme(int themeIndex)
        {
            _contentController.OpenNewTheme(themeIndex);
        }

        private void OnThemeChange(int themeIndex)
        {
            if (Delegate == null)
            {
                return;
            }

            Delegate.OnUseThemeClick(themeIndex);
        }

        private void OnThemeBuyClicked(int themeIndex)
        {
            if (Delegate == null)
            {
                return;
            }

            Delegate.OnBuyThemeClick(themeIndex);
        }

        /// <summary>
        /// Picks the animator of the currently active screen, enables it, fires the trigger for the
        /// chosen row, and waits for that row's reveal state to exit. It then disables the animator
        /// and refills the active screen. The animator must have a BasicAnimationState behaviour.
        /// </summary>
        public IPromise ShowInventoryCompleteSetAnimation(bool topRow)
        {
            //Enable the Animator Component
            Animator completeSetAnimator = null;
            if (_currentActiveScreen == ScrollContentScreenType.ScreenOne)
            {
                completeSetAnimator = _completeSetFirstScreenAnimator;
            }
            else
            {
                completeSetAnimator = _completeSetSecondScreenAnimator;
            }

            completeSetAnimator.enabled = true;

            //Activate the animation
            BasicAnimationState completeSetAnimationBehaviour = completeSetAnimator.GetBehaviour<BasicAnimationState>();
            IPromise finishStatePromise = null;
            if (topRow)
            {
                completeSetAnimator.SetTrigger(COMPLETE_SET_FIRST_ROW_TRIGGER);
                finishStatePromise = completeSetAnimationBehaviour.GetExitPromise(COMPLETE_SET_FIRST_ROW_REVEAL_STATE_HASH);
            }
            else
            {
                completeSetAnimator.SetTrigger(COMPLETE_SET_SECOND_ROW_TRIGGER);
                finishStatePromise = completeSetAnimationBehaviour.GetExitPromise(COMPLETE_SET_SECOND_ROW_REVEAL_STATE_HASH);
            }

            // The returned promise resolves only after the animator is disabled and the refresh
            // has been requested.
            return finishStatePromise.Then(() =>
            {
                completeSetAnimator.enabled = false;
                this.RefreshAvatars();
            });
        }

        /// <summary>
        /// Ignored while interaction is disabled, so neither the index nor ActiveBoxChanged
        /// listeners see the change.
        /// </summary>
        private void OnActiveBoxChanged(int selectedBoxIndex)
        {
            if (InteractionDisabled)
            {
                return;
            }

            ActiveBoxIndex = selectedBoxIndex;
            ActiveBoxChanged.Dispatch(selectedBoxIndex);
        }

        public void RefreshAvatars()
        {
            PopulateAvatarsToScreen(_currentActiveScreen);
        }

        /// <summary>
        /// Open and Close only forward to the request signals; the actual Show and Hide are left to
        /// whoever listens.
        /// </summary>
        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch(context as InventoryPanelTriggerData);
        }

        public void Close(object context)
        {
            OnCloseRequestedSignal.Dispatch(context as InventoryPanelCloseData);
        }

        /// <summary>
        /// Disables the screen at once and re-enables it after the delegate's theme promise
        /// resolves. Delegate must be set. The data is built when the promise resolves, so it uses
        /// the ActiveBoxIndex current at that moment.
        /// </summary>
        public void PopulateAvatarsToScreen(ScrollContentScreenType screen)
        {
            InventoryScreenController screenToPopulate = (screen == ScrollContentScreenType.ScreenOne) ? _inventoryScreenOne : _inventoryScreenTwo;
            screenToPopulate.EnableScreen(false);

            Delegate.GetThemeReadyPromise(ActiveBoxIndex).Then(()=>
            {
                var screenData = GenerateScreenData();
                screenToPopulate.PopulateScreen(screenData);
                screenToPopulate.EnableScreen(true);
            });
        }

        private InventoryScreenData GenerateScreenData()
        {
            // Array sizes come from screen one's counts even when screen two is being filled.
            var screenData = new InventoryScreenData(_inventoryScreenOne.AvatarsCount, _inventoryScreenOne.DiceCount);
            foreach (var commonDataCollection in screenData.CommonElementsData)
            {
                var elementType = commonDataCollection.Key;
                var collectionData = commonDataCollection.Value;
                // Each slot asks the delegate for its sprite, availability, new flag and selected
                // flag for the active theme.
                for (var i = 0; i < collectionData.FlatImage.Length; i++)
                {
                    collectionData.FlatImage[i] = Delegate.GetElementSprite(elementType, ActiveBoxIndex, i);
                    collectionData.IsAvailable[i] = Delegate.IsAvailable(elementType, ActiveBoxIndex, i);
                    collectionData.IsNew[i] = Delegate.IsNew(elementType, ActiveBoxIndex, i);
                    collectionData.IsSelected[i] = Delegate.IsSelected(elementType, ActiveBoxIndex, i);

                    // Only avatar slots also get a duplicate count and a tint; other types stop
                    // after the four common fields.
                    if (elementType != InventoryElementType.Avatar)
                    {
                        continue;
                    }

                    screenData.AvatarsDuplicateCount[i] = Delegate.GetAvatarDuplicateCount(ActiveBoxIndex, i);

                    // A tint sprite is fetched only for an avatar that is both selected and
                    // tinted; every other slot gets null.
                    var tinted = collectionData.IsSelected[i] && Delegate.IsTinted(ActiveBoxIndex, i);
                    screenData.AvatarsTint[i] = tinted ? Delegate.GetAvatarTintSprite(ActiveBoxIndex, i) : null;
                }//closed for
            }//closed for each

            return screenData;
        }

        /// <summary>
        /// Starts the slide, then swaps the active and inactive roles, so the screen just filled
        /// becomes the active one.
        /// </summary>
        private void PerformScreenTransition(ScrollContentScreenType currentScreen, ScrollContentScreenType targetScreen, bool moveToRight)
        {
            _contentMover.SwitchContent(currentScreen, targetScreen, moveToRight);
            var previousInActive = _currentInActiveScreen;
            _currentInActiveScreen = _currentActiveScreen;
            _currentActiveScreen = previousInActive;
        }

        public void OnAvatarClick(int index)
        {
            // Clicks are dropped when no delegate is bound or interaction is disabled.
            if (Delegate == null || InteractionDisabled)
            {
                return;
            }
            Delegate.OnInventoryElementClick(InventoryElementType.Avatar, ActiveBoxIndex, index);
        }

        public void DeInitialize()
        {
            // With Delegate null, the click and theme-change handlers return early from then on.
            Delegate = null;
            _contentController.RemoveListeners();
        }

        /// <summary>
        /// Callback passed to the controller in Initialize to set each box's state from the
        /// delegate.
        /// </summary>
        private void ApplyStateToThemeBox(InventoryThemeBoxController boxController)
        {
            boxController.BoxActiveState = Delegate.GetThemeBoxState(boxController.ItemIndex);
        }

        public void OnDiceClick(int index)
        {
            if (Delegate == null || InteractionDisabled)
            {
                return;
            }
            Delegate.OnInventoryElementClick(InventoryElementType.Dice, ActiveBoxIndex, index);
        }

        public Vector3 GetInventoryAvatarWorldPosition(IRootCameraController cameraController, int avatarIndex, float distanceFromCamera)
        {
            // Reads the image from whichever screen is active. An index outside the array throws.
            Image[] images = (this._currentActiveScreen == ScrollContentScreenType.ScreenOne) ? _inventoryScreenOne.AvatarImages : _inventoryScreenTwo.AvatarImages;
            RectTransform imageTransform = images[avatarIndex].GetComponent<RectTransform>();
            // Logs at exception level and returns Vector3.zero when the image has no
            // RectTransform.
            if (imageTransform == null)
            {
                JalsaVio.Log("Avatar index " + avatarIndex + "'s image has no RectTransform!", LogLevelType.Exception);
                return Vector3.zero;
            }

            return cameraController.GetCanvasWorldPosition(imageTransform, distanceFromCamera);
        }
    }//class SimpleInventoryPanelView
}//namespace BoardKings.GUI.InventoryPanel
