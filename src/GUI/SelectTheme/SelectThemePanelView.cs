/*
 * Shows the offered theme boxes one after another, keeps at most one box open, and reports choices
 * and refresh clicks through signals. InteractionEnabled, which the mediator sets, gates every
 * player click. The view also flies the chosen box to an inventory position along inspector
 * curves, and it drives the refresh button's animator and price label. The view owns the box
 * instances: ClearThemeBoxes unhooks and destroys them, and both Hide and the refresh scale-down
 * call it.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Gatcha;
using BoardKings.GUI.OverlayPopup;
using BoardKings.Inventory;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.Logs;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.SelectTheme
{
    public class SelectThemePanelView : BaseOverlayPopupView
    {
        #region animator state hashes

        /// <summary>
        /// Trigger hashes for the refresh animator. HideRefreshState is the state whose exit marks
        /// the hide animation as finished.
        /// </summary>
        private static readonly int AnimationStateShowRefreshTrigger = Animator.StringToHash("Show");
        private static readonly int AnimationStateHideRefreshTrigger = Animator.StringToHash("Hide");
        private static readonly int AnimationStateHideRefreshState = Animator.StringToHash("HideRefresh");

        #endregion

        #region signals

        /// <summary>
        /// Carries the chosen theme id to the mediator.
        /// </summary>
        public readonly Signal<byte> ThemeSelectedSignal = new Signal<byte>();
        public readonly Signal RefreshClickedSignal = new Signal();

        #endregion

        #region inspector properties

        [SerializeField] private OpenThemeVendingBox _openThemeVendingBoxPrefab;
        [SerializeField] private float _waitBeforeOpen = 1f;
        [SerializeField] private float _waitAfterOpen = 1f;

        [SerializeField] private ValueToTween _toInventoryTweener;
        [SerializeField] private Transform _boxesRoot;
        [SerializeField] private AnimationCurve _transportToInventory;
        [SerializeField] private Animator _refreshAnimator;

        [SerializeField] private float _transportToInventoryAnimationTime;
        [SerializeField] private AnimationCurve _transportToInventoryYOffsetCurve;
        [SerializeField] private AnimationCurve _transportToInventoryScaleCurve;
        [SerializeField] private Vector3 _inventoryTargetOffset;
        [SerializeField] private GameObject _refreshObject;
        [SerializeField] private Text _refreshGemsPrice;
        [SerializeField] private Color _normalColor;

        #endregion

        #region private properties
        /// <summary>
        /// Boxes in the order LoadBoxes enumerated the mapping; they are shown in this order.
        /// </summary>
        private readonly List<OpenThemeVendingBox> _themeBoxes = new List<OpenThemeVendingBox>();
        /// <summary>
        /// The single open box, which is the one transported to the inventory; null after a clear.
        /// </summary>
        private OpenThemeVendingBox _onlyOpenThemeBox;
        private BasicAnimationState _cachedRefreshAnimationBehavior;
        #endregion

        #region generic accessors

        public bool InteractionEnabled { get; set; }
        /// <summary>
        /// Fetched from the animator on first use and cached; a null result is queried again on the
        /// next access.
        /// </summary>
        private BasicAnimationState RefreshAnimationBehavior
        {
            get { return _cachedRefreshAnimationBehavior = _cachedRefreshAnimationBehavior == null ? _refreshAnimator.GetBehaviour<BasicAnimationState>() : _cachedRefreshAnimationBehavior; }
        }
        #endregion

        #region initialization

        /// <summary>
        /// Instantiates the prefab and fresh copies of each entry's box and mini-board assets. Each
        /// box is moved to this view's layer and parented under the boxes root. Boxes are appended
        /// without clearing, so the caller must clear any previous set first.
        /// </summary>
        public void LoadBoxes(Dictionary<byte, InventoryThemeBoxAssets> themeSelectionMapping)
        {
            foreach (var themeDataPair in themeSelectionMapping)
            {
                var boxAssets = themeDataPair.Value;

                var box = Instantiate(_openThemeVendingBoxPrefab);

                box.ThemeId = themeDataPair.Key;
                box.LoadBox(Instantiate(boxAssets.Box));
                box.LoadItemIntoBox(Instantiate(boxAssets.MiniBoard));

                box.OnBoxClick.AddListener(SwitchToBox);
                box.OnSelectThemeClick.AddListener(SelectThemeClicked);

                box.gameObject.ApplyLayerToAllChildren(gameObject.layer);

                box.transform.SetParent(_boxesRoot, false);

                _themeBoxes.Add(box);
            }
        }
        #endregion

        #region animation sequence
        public IPromise PlayMultipleBoxSequence()
        {
            return ShowBoxesInSequence();
        }

        /// <summary>
        /// Uses the first box and chains five steps: show all boxes, wait, open the box, wait, then
        /// dispatch its theme id. The dispatch bypasses the InteractionEnabled check, which the
        /// mediator turned off. An empty list is logged but the chain still proceeds.
        /// </summary>
        public void PlaySingularBoxSequence(IDelayedDispatcher delayedDispatcher)
        {
            if (_themeBoxes.IsNullOrEmpty())
            {
                JalsaVio.Log("Theme boxes list is empty while trying to play select theme!", LogLevelType.Error);
            }

            _onlyOpenThemeBox = _themeBoxes.GetFirst();

            Promise
                .Sequence(() => ShowBoxesInSequence(),
                    () => delayedDispatcher.DelayedPromise(_waitBeforeOpen),
                    () => _onlyOpenThemeBox.OpenSequence(false),
                    () => delayedDispatcher.DelayedPromise(_waitAfterOpen),
                    () =>
                    {
                        ApplySelectedTheme(_onlyOpenThemeBox.ThemeId);
                        return Promise.Resolved();
                    }
                );
        }

        public IPromise ScaleDownAndClearThemeBoxes()
        {
            // Every box scales down in parallel, and all are destroyed once the last one finishes.
            return ScaleDownAllBoxes().Then(() =>
            {
                ClearThemeBoxes();
            });
        }

        /// <summary>
        /// The unchosen boxes hide without being waited on. The chosen box closes and then flies to
        /// the target plus the inspector offset. This relies on _onlyOpenThemeBox being set.
        /// </summary>
        public IPromise CloseAndTransportChosenBoxToInventory(Vector3 targetPosition)
        {
            foreach (var themebox in _themeBoxes)
            {
                if (themebox != _onlyOpenThemeBox)
                {
                    themebox.HideSequence();
                }
            }

            return Promise.Sequence(_onlyOpenThemeBox.CloseSequence,
                () => TransportBoxToInventory(targetPosition + _inventoryTargetOffset));
        }

        #endregion

        #region auxiliary methods

        public override void Play()
        {
            // The refresh button stays off until ShowRefresh is called. The boxes root is
            // activated before base.Play runs.
            _refreshObject.SafeSetActive(false);
            _boxesRoot.gameObject.SafeSetActive(true);
            base.Play();
        }

        public override void Hide()
        {
            // Besides the base hide, this destroys all boxes and deactivates both roots.
            base.Hide();
            ClearThemeBoxes();
            _boxesRoot.gameObject.SafeSetActive(false);
            _refreshObject.SafeSetActive(false);
        }

        public void ForceSetActiveState(bool enable)
        {
           // Toggles the whole root instantly, without playing show or hide animations.
           RootObject.SafeSetActive(enable); 
        }

        public void ShowRefresh()
        {
            _refreshObject.SafeSetActive(true);
            _refreshAnimator.SetTrigger(AnimationStateShowRefreshTrigger);
        }

        public void HideRefresh()
        {
            // Does nothing if the button is already inactive. Otherwise it triggers the hide
            // animation and deactivates the button once the HideRefresh state exits. A missing
            // behaviour deactivates it at once.
            if (!_refreshObject.activeSelf)
            {
                return;
            }
            _refreshAnimator.SetTrigger(AnimationStateHideRefreshTrigger);

            if (RefreshAnimationBehavior == null)
            {
                JalsaVio.Log("Refresh animator does not have a basic animation state !", LogLevelType.Error);
                _refreshObject.SafeSetActive(false);
                return;
            }

            RefreshAnimationBehavior.GetExitPromise(AnimationStateHideRefreshState).Then(() =>
            {
                _refreshObject.SafeSetActive(false);
            });
        }

        public void RefreshClicked()
        {
            // Clicks are ignored while interaction is disabled.
            if (!InteractionEnabled)
            {
                return;
            }

            RefreshClickedSignal.Dispatch();
        }

        #endregion

        #region inner methods

        /// <summary>
        /// Chains each box's ShowSequence so it starts after the previous one resolves. currentBox
        /// is a fresh per-iteration local, so each closure shows its own box. An empty list yields
        /// an already-resolved promise.
        /// </summary>
        private IPromise ShowBoxesInSequence()
        {
            if (_themeBoxes.IsNullOrEmpty())
            {
                JalsaVio.Log("Theme boxes list is empty while trying to play select theme!", LogLevelType.Error);
                return Promise.Resolved();
            }

            IPromise promise = null;
            for (var i = 0; i < _themeBoxes.Count; i++)
            {
                var currentBox = _themeBoxes[i];
                if (promise != null)
                {
                    promise = promise.Then(() => currentBox.ShowSequence());
                }
                else
                {
                    promise = currentBox.ShowSequence();
                }
            }

            return promise;
        }

        private IPromise ScaleDownAllBoxes()
        {
            return Promise.All(_themeBoxes.Select(themebox => themebox.HideSequence()));
        }

        private void SelectThemeClicked(byte themeId)
        {
            if (!InteractionEnabled)
            {
                return;
            }

            ApplySelectedTheme(themeId);
        }

        private void ApplySelectedTheme(byte themeId)
        {
            ThemeSelectedSignal.Dispatch(themeId);
        }

        /// <summary>
        /// Tweens a value from 0 to 1 linearly over the transport time. Each value sets the scale
        /// from the scale curve and a lerp fraction from the position curve. The y offset is
        /// evaluated at that fraction, not at the raw value. Example: value 0.5 mapped to 0.8 puts
        /// the box 80% of the way there, raised by yOffset(0.8). Start position and scale are
        /// captured at call time.
        /// </summary>
        private IPromise TransportBoxToInventory(Vector3 targetPosition)
        {
            var tweenPromise = new Promise();

            _toInventoryTweener.PlayOnStart = true;
            _toInventoryTweener.Play(0f, 1f, _transportToInventoryAnimationTime, Easing.EaseType.linear, 0, false);

            var startPosition = _onlyOpenThemeBox.transform.position;
            var startScale = _onlyOpenThemeBox.transform.localScale;

            _toInventoryTweener.OnValueChanged = (currentValue) =>
            {
                // Hide can destroy the box while the tween is still running.
                if (_onlyOpenThemeBox == null)
                {
                    return;
                }
                var scaleFactor = _transportToInventoryScaleCurve.Evaluate(currentValue);
                var position = _transportToInventory.Evaluate(currentValue);
                var yOffset = _transportToInventoryYOffsetCurve.Evaluate(position);
                _onlyOpenThemeBox.transform.position = Vector3.Lerp(startPosition, targetPosition, position) + new Vector3(0f, yOffset, 0f);
                _onlyOpenThemeBox.transform.localScale = startScale * scaleFactor;
            };

            _toInventoryTweener.OnTweenComplete = () => tweenPromise.Resolve();

            return tweenPromise;
        }

        /// <summary>
        /// The parameter is matched against ThemeId. Unknown ids and the box that is already open
        /// are ignored, and the previously open box is closed first.
        /// </summary>
        private void SwitchToBox(byte themeIndex)
        {
            if (!InteractionEnabled)
            {
                return;
            }

            var newBox = _themeBoxes.FirstOrDefault(box => box.ThemeId == themeIndex);

            if (newBox == null)
            {
                return;
            }

            if (newBox == _onlyOpenThemeBox)
            {
                return;
            }

            if (_onlyOpenThemeBox != null)
            {
                _onlyOpenThemeBox.CloseSequence();
            }

            _onlyOpenThemeBox = newBox;
            _onlyOpenThemeBox.OpenSequence(true);
        }

        public void SetRefreshGemsPrice(int gemsPrice, bool canAfford)
        {
            // The price is comma-formatted and coloured with the settings' not-enough colour when
            // the player can't afford it.
            _refreshGemsPrice.text = StringFormattingUtils.GetCommaCurrency(gemsPrice);
            if (!canAfford)
            {
                _refreshGemsPrice.color = BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
            }
            else
            {
                _refreshGemsPrice.color = _normalColor;
            }
        }

        private void ClearThemeBoxes()
        {
            // Listeners are removed before each box is destroyed, and the open-box reference is
            // reset afterwards.
            foreach (var themebox in _themeBoxes)
            {
                themebox.OnBoxClick.RemoveListener(SwitchToBox);
                themebox.OnSelectThemeClick.RemoveListener(SelectThemeClicked);
                Destroy(themebox.gameObject);
            }
            _themeBoxes.Clear();
            _onlyOpenThemeBox = null;
        }

        #endregion
    }
}
