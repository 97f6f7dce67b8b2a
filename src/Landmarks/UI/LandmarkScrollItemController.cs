/*
 * Runs one card of a snapping landmark list. The card shows the landmark's 3D model once its load
 * promise resolves, fills in normal or sale prices, toggles the lock, sale badge and buttons, and
 * animates focus with DOTween. The list calls Initialize with a model and index, then
 * FocusLandmark or UnfocusLandmark as snapping changes, and Reset before the card takes another
 * model. PropertyChanged events from the model for CurrentButtonState and IsEnabled drive the
 * button driver, and a change away from Buy plays a purchase spin. Place and displace modes lift
 * the buttons and stop the spin until ExitPlaceDisplaceMode restores them.
 */
using BoardKings;
using BoardKings.Building.BuildingLoader;
using BoardKings.Economy;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkScrollItemController : MonoBehaviour, ISnappingListItem
    {
        /// <summary>
        /// While place or displace mode is on, the buttons sit this many units above their stored
        /// default y.
        /// </summary>
        const float BUTTONS_PLACE_DISPLACE_Y_POSITION_DIFFERENCE = 30.0f;
        const float BUTTONS_PLACE_DISPLACE_TWEEN_DURATION = 0.3f;
        /// <summary>
        /// Local z the placed badge tweens to when the card is focused. The unfocused value below
        /// is where StoppingTween returns it.
        /// </summary>
        const float PLACED_BADGE_FOCUSED_Z_POSITION = -200.0f;
        const float PLACED_BADGE_UNFOCUSED_Z_POSITION = 0.0f;
        /// <summary>
        /// Name of an optional child of the loaded building. Its local position is treated as the
        /// point the model should spin around.
        /// </summary>
        const string ROTATION_PIVOT_CHILD_NAME = "Rotation_Pivot";

        [SerializeField]
        GameObject _landmarkObjectContainer;

        [SerializeField]
        GameObject _spriteLoadingIndicator;

        [SerializeField]
        LandmarkItemButtonDriver _buttonsDriver;

        [SerializeField]
        GameObject _normalPriceRoot;

        [SerializeField]
        GameObject _salePriceRoot;
        
        [SerializeField]
        Text _saleOriginalPrice;

        [SerializeField]
        Text _saleDiscountPrice;

        [SerializeField]
        Text _buyButtonPrice;

        [SerializeField]
        Text _revertButtonPrice;

        [SerializeField]
        GameObject _itemLock;

        [SerializeField]
        GameObject _saleBadge;

        [SerializeField]
        Text _saleLabel;

        [SerializeField]
        GameObject _placedBadge;

        [SerializeField]
        RectTransform _buttonsRect;

        [SerializeField]
        ParticleSystem[] _purchaseParticles;

        //Tween params
        [SerializeField, Header("TWEEN PARAMS")]
        float _minimuLandmarkHeight = 2;
        /// <summary>
        /// A model whose LocalQuestOffset.y falls outside the minimum and maximum heights is scaled
        /// into that range. For example, a height of 10 against a maximum of 5 gives a scale of
        /// 0.5.
        /// </summary>
        [SerializeField]
        float _maximumLandmarkHeight = 5;
        [SerializeField]
        float _landmarkScaleTween = 0.25f;
        [SerializeField]
        float _landmarkRotationTween = 5;
        [SerializeField]
        float _landmarkPurchaseTweenTime = 1;
        [SerializeField]
        float _landmarkPurchaseStopTime = 1.5f;
        /// <summary>
        /// Added to the base rotation for the purchase spin. With the defaults the target is 220 +
        /// 720 = 940 degrees: two extra turns that end on the resting angle.
        /// </summary>
        [SerializeField]
        float _landmarkPurchaseYRotation = 720f;
        [SerializeField]
        float _landmarkBaseYRotation = 220f;
        [SerializeField]
        float _landmarkFocusScale = 1.5f;
        /// <summary>
        /// Multiplied into the model's scale when the metadata reports exactly two tiles.
        /// </summary>
        [SerializeField]
        float _twoTileLandmarkScaleFactor = 0.9f;

        public int ItemIndex { get; private set; }

        /// <summary>
        /// Set in Initialize and nulled in Reset. Nearly every method dereferences it, so they may
        /// only run between those two calls.
        /// </summary>
        LandmarkListItemModel _itemModel;

        public RectTransform RectTransform { get { return transform as RectTransform; } }

        Action<LandmarkListItemModel> _onLandmarkItemButtonClicked;
        /// <summary>
        /// Button state seen before the latest change. OnPropertyChanged compares it with the new
        /// state to detect a move away from Buy.
        /// </summary>
        LandmarkCardButtonType _lastButtonState;
        /// <summary>
        /// Only OnDisable sets this. So the first enable skips InitAnimations, because Initialize
        /// already ran it, and any later re-enable repeats it.
        /// </summary>
        bool _shouldReinitializeAnimations;
        /// <summary>
        /// While this is true, FocusLandmark does not start the spin; ExitPlaceDisplaceMode starts
        /// it instead. OnDisable clears the flag.
        /// </summary>
        bool _inPlaceDisplaceMode;
        /// <summary>
        /// Buttons' anchored y captured in Initialize. Place and displace offsets, and the reset in
        /// InitAnimations, are measured from it.
        /// </summary>
        float _defaultButtonsYPosition;

        /// <summary>
        /// Carries this card's ItemIndex, so one listener can serve every card in the list.
        /// </summary>
        public readonly strange.extensions.signal.impl.Signal<int> LandmarkClicked = new strange.extensions.signal.impl.Signal<int>();

        /// <summary>
        /// Only a focused card hides its buttons here. An unfocused card keeps whatever visibility
        /// UnfocusLandmark gave it.
        /// </summary>
        public void EnterPlaceMode()
        {
            _inPlaceDisplaceMode = true;

            StopBuildingTween();

            if (_itemModel.IsFocused)
            {
                SetButtonsEnabled(false);
            }
            //Else, it means it should remain off or also be off

            TweenButtonsToYPosition(_defaultButtonsYPosition + BUTTONS_PLACE_DISPLACE_Y_POSITION_DIFFERENCE);
        }

        /// <summary>
        /// Unlike place mode, displace mode leaves the buttons visible and only lifts them.
        /// </summary>
        public void EnterDisplaceMode()
        {
            _inPlaceDisplaceMode = true;

            StopBuildingTween();

            TweenButtonsToYPosition(_defaultButtonsYPosition + BUTTONS_PLACE_DISPLACE_Y_POSITION_DIFFERENCE);
        }

        /// <summary>
        /// A focused card gets its buttons and spin back. An unfocused card is sent to its resting
        /// pose instead.
        /// </summary>
        public void ExitPlaceDisplaceMode()
        {
            _inPlaceDisplaceMode = false;

            TweenButtonsToYPosition(_defaultButtonsYPosition);

            if (_itemModel.IsFocused)
            {
                SetButtonsEnabled(true);

                StartBuildingTween();
            }
            else
            {
                StopBuildingTween();
            }
        }

        public void TweenButtonsToYPosition(float yPosition)
        {
            // Killing the running move first keeps rapid mode changes from stacking tweens, so the
            // last requested y wins.
            _buttonsRect.DOKill();
            _buttonsRect.DOLocalMoveY(yPosition, BUTTONS_PLACE_DISPLACE_TWEEN_DURATION);
        }

        public LandmarkCardButtonType GetLandmarkButtonType()
        {
            return _itemModel.CurrentButtonState; ;
        }

        /// <summary>
        /// In the unfocused state, the lock shows for unowned landmarks, the buttons show only for
        /// placed ones, and the sale badge is re-evaluated.
        /// </summary>
        public void UnfocusLandmark()
        {
            StopBuildingTween();

            _itemModel.IsFocused = false;

            _itemLock.SafeSetActive(!_itemModel.Data.IsOwned);

            SetButtonsEnabled(_itemModel.Data.IsPlaced);

            SetUpSaleBadge();
        }

        /// <summary>
        /// Focusing always hides the lock and sale badge and shows the buttons. InitButtonState
        /// then re-syncs the driver and _lastButtonState with the model.
        /// </summary>
        public void FocusLandmark()
        {
            //Let the animation for placement be played if in don't if in place displace: it will be played once exited
            if (!_inPlaceDisplaceMode)
            {
                StartBuildingTween();
            }

            _itemModel.IsFocused = true;

            _itemLock.SafeSetActive(false);

            _saleBadge.SafeSetActive(false);

            SetButtonsEnabled(true);

            InitButtonState(_itemModel.CurrentButtonState);
        }

        /// <summary>
        /// Hands this card's model to the callback given in Initialize.
        /// </summary>
        public void OnButtonClicked()
        {
            _onLandmarkItemButtonClicked.SafeInvoke(_itemModel);
        }

        public void OnLandmarkClicked()
        {
            LandmarkClicked.Dispatch(ItemIndex);
        }

        /// <summary>
        /// The list calls this on every card; only the focused card reacts.
        /// </summary>
        public void SetButtonsForFocusedItem(bool enable)
        {
            if (_itemModel.IsFocused)
            {
                SetButtonsEnabled(enable);
            }
        }

        /// <summary>
        /// Unsubscribes from the current model, clears the price texts and empties the model
        /// container so the card can be given a new model. Calling it without a prior Initialize
        /// dereferences a null model.
        /// </summary>
        public void Reset()
        {
            _itemModel.PropertyChanged -= OnPropertyChanged;

            _spriteLoadingIndicator.SafeSetActive(true);

            _buyButtonPrice.text = string.Empty;
            _revertButtonPrice.text = string.Empty;

            _normalPriceRoot.SafeSetActive(true);

            _saleOriginalPrice.text = string.Empty;
            _saleDiscountPrice.text = string.Empty;

            _normalPriceRoot.SafeSetActive(false);

            _itemModel = null;

            _landmarkObjectContainer.transform.ClearChildren();
        }

        /// <summary>
        /// Subscribes to the model's PropertyChanged. Reset must run before the card is initialized
        /// with a different model, or the old handler stays attached.
        /// </summary>
        public void Initialize(int itemIndex, LandmarkListItemModel itemModel, Action<LandmarkListItemModel> onLandmarkButtonClicked)
        {
            _itemModel = itemModel;
            _itemModel.PropertyChanged += OnPropertyChanged;

            _onLandmarkItemButtonClicked = onLandmarkButtonClicked;

            ItemIndex = itemIndex;

            _defaultButtonsYPosition = _buttonsRect.anchoredPosition.y;

            InternalInitialize();
        }

        void InternalInitialize()
        {
            SetBuyButton();

            _revertButtonPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.RevertPrice);

            InitButtonState(_itemModel.CurrentButtonState);
            _lastButtonState = _itemModel.CurrentButtonState;

            // The container stays hidden and the loading indicator stays visible until the promise
            // delivers a model.
            _landmarkObjectContainer.SafeSetActive(false);
            _spriteLoadingIndicator.SafeSetActive(true);

            SetupLandmarkObjectPromise(_itemModel.SpritePromise, _spriteLoadingIndicator, _landmarkObjectContainer);

            // Applies focus or unfocus from the model's IsFocused and clears
            // _shouldReinitializeAnimations.
            InitAnimations();
        }

        /// <summary>
        /// Returns early on the first enable, or when there is no driver or no model yet.
        /// </summary>
        void OnEnable()
        {
            //Initializing should happen at the first On Enable
            if (!_shouldReinitializeAnimations || _buttonsDriver == null || _itemModel == null )
            {
                return;
            }

            InitAnimations();
        }

        void OnDisable()
        {
            _shouldReinitializeAnimations = true;

            _inPlaceDisplaceMode = false;
        }

        void SetButtonsEnabled(bool enable)
        {
            _buttonsDriver.gameObject.SafeSetActive(enable);
        }


        /// <summary>
        /// InitAnimations puts the buttons back at their default y, which drops any place or
        /// displace offset. It then runs FocusLandmark or UnfocusLandmark, which may hide the
        /// buttons again.
        /// </summary>
        void InitAnimations()
        {
            //The button driver's controller may initialize the buttons as active, so as we might disable the buttons below, make sure they are active after init
            SetButtonsEnabled(true);

            _buttonsDriver.InitializeState(_lastButtonState, _itemModel.IsEnabled);
            _shouldReinitializeAnimations = false;

            //Reset by default
            _buttonsRect.anchoredPosition = new Vector2(_buttonsRect.anchoredPosition.x, _defaultButtonsYPosition);

            if (_itemModel.IsFocused)
            {
                FocusLandmark();
            }
            else
            {
                UnfocusLandmark();
            }
        }

        /// <summary>
        /// The sale and normal price roots are mutually exclusive. A sale shows both the original
        /// and the discounted premium price; otherwise the buy button shows the regular price.
        /// </summary>
        void SetBuyButton()
        {
            //Bought-Price
            _salePriceRoot.SafeSetActive(_itemModel.MetaData.IsOnSale);
            _normalPriceRoot.SafeSetActive(!_itemModel.MetaData.IsOnSale);
            if (_itemModel.MetaData.IsOnSale)
            {

                _saleOriginalPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.MetaData.Price.PremiumCurrency);
                _saleDiscountPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.MetaData.SalePrice.PremiumCurrency);
            }
            else
            {
                _buyButtonPrice.text = StringFormattingUtils.GetCommaCurrency(_itemModel.MetaData.Price.PremiumCurrency);
            }
        }

        void SetUpSaleBadge()
        {
            //If user owns the landmark, the badge should never be visible
            bool isBadgeVisible = !_itemModel.Data.IsOwned && _itemModel.MetaData.IsOnSale && _itemModel.MetaData.DisplayDiscountPercent != 0;

            // The badge also stays hidden when the discount percent is 0. The label text is
            // written even while the badge is hidden.
            _saleBadge.SafeSetActive(isBadgeVisible);

            _saleLabel.text = StringFormattingUtils.GetPercentageText(_itemModel.MetaData.DisplayDiscountPercent);
        }

        /// <summary>
        /// Runs when the promise resolves. A null landmark leaves the loading indicator showing. A
        /// landmark with no GameObject hides the indicator but leaves the container empty.
        /// </summary>
        private void SetupLandmarkObjectPromise(IPromise<ILoadedBuilding> spritePromise, GameObject loader, GameObject container)
        {
            spritePromise.Then((landmark) =>
            {
                if (landmark == null)
                {
                    return;
                }

                loader.SetActive(false);
                container.gameObject.SafeSetActive(true);

                var buildingGo = landmark.GameObject;

                if (buildingGo == null)
                {
                    return;
                }

                buildingGo.transform.SetParent(_landmarkObjectContainer.transform);

                float scale = 1;

                // Example: a LocalQuestOffset.y of 1 with a minimum of 2 gives a scale of 2; a
                // height of 4 keeps 1. A two-tile model then multiplies by 0.9, so the first case
                // ends at 1.8.
                if (landmark.BuildingOffsetData.LocalQuestOffset.y < _minimuLandmarkHeight)
                {
                    scale = _minimuLandmarkHeight / landmark.BuildingOffsetData.LocalQuestOffset.y;
                }
                else if (landmark.BuildingOffsetData.LocalQuestOffset.y > _maximumLandmarkHeight)
                {
                    scale = _maximumLandmarkHeight / landmark.BuildingOffsetData.LocalQuestOffset.y;
                }

                float twoTileBuildingScale = _itemModel.MetaData.NumberOfTiles == 2 ? _twoTileLandmarkScaleFactor : 1;

                scale *= twoTileBuildingScale;

                buildingGo.transform.SetLayer(container.layer);
                buildingGo.transform.localPosition = Vector3.zero;

                // Read translation in Rotation_Pivot child, if found set starting pos to reverse
                var pivotTransform = buildingGo.transform.FindChild(ROTATION_PIVOT_CHILD_NAME);
                if(pivotTransform != null)
                {
                    // Shifting the model by the negated pivot puts the pivot at the container's
                    // origin, so rotating the container spins the model around it. A pivot at (1,
                    // 0, 0.5) places the model at (-1, 0, -0.5).
                    buildingGo.transform.localPosition = pivotTransform.localPosition * -1.0f;
                }

                buildingGo.transform.localScale = new Vector3(scale, scale, scale);
                buildingGo.transform.localEulerAngles = Vector3.zero;

                GameObjectUtils.SafeSetActive(buildingGo, true);

                // Animators, child particle systems and trails on the previewed model are switched
                // off. Only this card's own purchase particles play.
                foreach (Animator component in buildingGo.GetComponentsInChildren<Animator>())
                {
                    component.enabled = false;
                }

                foreach (ParticleSystem particles in buildingGo.GetComponentsInChildren<ParticleSystem>())
                {
                    particles.Stop();
                    particles.Clear();
                    particles.gameObject.SafeSetActive(false);
                }

                foreach (TrailRenderer trails in buildingGo.GetComponentsInChildren<TrailRenderer>())
                {
                    trails.enabled = false;
                }
            });
        }

        /// <summary>
        /// Property names are compared as string literals, so they must match the model's property
        /// names exactly.
        /// </summary>
        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentButtonState")
            {
                // The old state must be read before it is overwritten on the next line, so
                // SwitchButtonState can tell whether it was Buy.
                SwitchButtonState(_lastButtonState, _itemModel.CurrentButtonState);

                _lastButtonState = _itemModel.CurrentButtonState;

                //If not focused: make sure to update the state of the buttons for the unfocused landmarks
                if (!_itemModel.IsFocused)
                {
                    _itemLock.SafeSetActive(!_itemModel.Data.IsOwned);

                    SetButtonsEnabled(_itemModel.Data.IsPlaced);
                }
            }
            else if (e.PropertyName == "IsEnabled")
            {
                _buttonsDriver.SetButtonState(_itemModel.CurrentButtonState, _itemModel.IsEnabled);
            }
        }

        void InitButtonState(LandmarkCardButtonType currentButtonState)
        {
            _lastButtonState = currentButtonState;
            _buttonsDriver.InitializeState(currentButtonState, _itemModel.IsEnabled);
        }

        /// <summary>
        /// A change from Buy to any state counts as a purchase and plays the purchase animation
        /// before the driver switches.
        /// </summary>
        void SwitchButtonState(LandmarkCardButtonType lastButtonState, LandmarkCardButtonType currentButtonState)
        {
            if (lastButtonState == LandmarkCardButtonType.Buy)
            {
                PlayPurchaseAnimation();
            }

            _buttonsDriver.SetButtonState(currentButtonState, _itemModel.IsEnabled);
        }

        void PlayPurchaseAnimation()
        {
            foreach (var particle in _purchaseParticles)
            {
                particle.Play();
            }

            // Kills the current spin, plays the particles, then spins to base plus purchase
            // rotation. FastBeyond360 makes the full turns actually happen, and completion
            // schedules PurchaseAnimationEnd.
            _landmarkObjectContainer.transform.DOKill();
            _landmarkObjectContainer.transform.DOLocalRotate(new Vector3(0, _landmarkBaseYRotation + _landmarkPurchaseYRotation, 0), _landmarkPurchaseTweenTime, RotateMode.FastBeyond360).OnComplete(PurchaseAnimationCallback);
        }

        void PurchaseAnimationCallback()
        {
            StartCoroutine(PurchaseAnimationEnd());
        }

        IEnumerator PurchaseAnimationEnd()
        {
            // Holds the finished spin for _landmarkPurchaseStopTime seconds (1.5 by default)
            // before deciding what happens next.
            yield return new WaitForSeconds(_landmarkPurchaseStopTime);

            // Restart the rotation after a purchase, but only if it's focused.
            // If you restart it when not focused, it can make the not focused landmark tween forever.
            if (_itemModel.IsFocused)
            {
                RotateTween();
            }
            else
            {
                StoppingTween();
            }
        }

        void StartBuildingTween()
        {
            StartCoroutine(BuildingStartTween());
        }

        /// <summary>
        /// Tweens are killed at once, but the new ones start only after the WaitForFrameCount(5)
        /// yield. StopBuildingTween follows the same pattern.
        /// </summary>
        IEnumerator BuildingStartTween()
        {
            _landmarkObjectContainer.transform.DOKill();
            _placedBadge.transform.DOKill();

            yield return new WaitForFrameCount(5);

            RotateTween();
            ScaleUpTween();
        }

        void RotateTween()
        {
            // Rotates 360 degrees from the current angle linearly. SetLoops(-1) repeats it without
            // end, so only a DOKill on the container stops it.
            _landmarkObjectContainer.transform.DOLocalRotate(_landmarkObjectContainer.transform.localRotation.eulerAngles + new Vector3(0, 360, 0), _landmarkRotationTween, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        }

        void ScaleUpTween()
        {
            // The container and badge grow to _landmarkFocusScale (1.5 by default), and the badge
            // moves to the focused z.
            _landmarkObjectContainer.transform.DOScale(_landmarkFocusScale, _landmarkScaleTween);
            _placedBadge.transform.DOScale(_landmarkFocusScale, _landmarkScaleTween);
            _placedBadge.transform.DOLocalMoveZ(PLACED_BADGE_FOCUSED_Z_POSITION, _landmarkScaleTween);
        }

        void StoppingTween()
        {
            // Resting pose: y rotation at the base angle (220 by default), scale 1 and unfocused
            // badge z, all tweened over _landmarkScaleTween seconds.
            _landmarkObjectContainer.transform.DOLocalRotate(new Vector3(0, _landmarkBaseYRotation, 0), _landmarkScaleTween);
            _landmarkObjectContainer.transform.DOScale(1, _landmarkScaleTween);
            _placedBadge.transform.DOScale(1, _landmarkScaleTween);
            _placedBadge.transform.DOLocalMoveZ(PLACED_BADGE_UNFOCUSED_Z_POSITION, _landmarkScaleTween);
        }

        void StopBuildingTween()
        {
            StartCoroutine(BuildingStopTween());
        }

        IEnumerator BuildingStopTween()
        {
            _landmarkObjectContainer.transform.DOKill();
            _placedBadge.transform.DOKill();

            yield return new WaitForFrameCount(5);

            StoppingTween();
        }

        /// <summary>
        /// Explicit ISnappingListItem member that exposes this component's transform to the
        /// snapper.
        /// </summary>
        Transform ISnappingListItem.transform
        {
            get { return transform; }
        }     
    }
}
