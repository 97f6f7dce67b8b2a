/*
 * Runs a 3D vending machine whose hanging boxes sit in a slot grid, fall under a physics-enabled
 * root when dropped, and play an open sequence when a fallen box is picked. Hanging boxes live in
 * a dictionary keyed by (x, y, z) slots: x*y slots make one depth layer, and each x/y line runs
 * back through z. After every change, AlignBoxesToFront pulls boxes forward so that filled lines
 * have a box in front, then refreshes price tags and button states. Taps only raise signals
 * (OnHangingBoxTapped, OnFallenBoxTapped), while DropBox and StartOpenBoxSequence are separate
 * public entry points. StartOpenBoxSequence stores per-open state in fields and hands this view to
 * the box as its delegate, and the public animation hooks read that stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.Themes.Data;
using BoardKings.Timing.Timer;
using BoardKings.Game.DisplayManager;
using UnityEngine.UI;

namespace BoardKings.Gatcha
{
    public class VendingMachineView : View, IVendingMachineBoxDelegate
    {
        /// <summary>
        /// Distance in world units that DropBox pushes a box along its own forward axis before
        /// enabling its physics.
        /// </summary>
        private const float BOX_PRE_FALL_MOVEMENT_DISTANCE = 0.1f;
        private const string BOX_OPENER_PANEL_LAYER_NAME = "Raycast";
        private const float RAYCAST_RANGE = 1000f;

        /// <summary>
        /// Largest world distance between the opener-panel hit point and a fallen box's position at
        /// which OnBoxOpenerClick still picks that box.
        /// </summary>
        private const float OPEN_BOX_MAX_TAP_DISTANCE = 0.25f;
        /// <summary>
        /// Hours, minutes and seconds are each padded to two digits, and the hours slot receives
        /// total hours, so it can exceed 23.
        /// </summary>
        private const string TICKER_TEXT_FORMAT = "NEXT BUNDLE IN {0:00}:{1:00}:{2:00}";
        /// <summary>
        /// Hanging boxes get a random yaw within plus or minus this many degrees, and a random
        /// local x offset within plus or minus the position constant, both relative to their pivot.
        /// </summary>
        private const float HANGING_BOX_RANDOM_ROTATION_OFFSET = 10f;
        private const float HANGING_BOX_RANDOM_POSITION_OFFSET = 0.007f;

        /// <summary>
        /// Radius of the sphere cast that OnBoxButtonClicked uses to detect a fallen box between
        /// the camera and a pressed button.
        /// </summary>
        [SerializeField] private float _sphereCastSize = 0.05f;

        [SerializeField] private Animator _animator;

        [SerializeField] private GameObject _highPolyRoot;

        [SerializeField] private GameObject _lowPolyRoot;
        [SerializeField] private GameObject _boxRoot;

        [SerializeField] private Transform _firstCameraAnchor;

        [SerializeField] private Transform _secondCameraAnchor;
        /// <summary>
        /// Indexed by SlotToIndex; slots whose index runs past this array are parented to
        /// _excessPivot instead.
        /// </summary>
        [SerializeField] private Transform[] _boxPivots;

        /// <summary>
        /// Deactivated in Awake, so boxes parented here are hidden.
        /// </summary>
        [SerializeField] private Transform _excessPivot;

        /// <summary>
        /// x and y give one depth layer's width and height; x*y is the number of front slots and
        /// the divisor used to count depth layers.
        /// </summary>
        [SerializeField] private Vector2 _boxesMatrixDimensions;

        [SerializeField] private GameObject _boxPrefab;
        [SerializeField] private Transform _fallenBoxesRoot;
        [SerializeField] private Canvas _boxesCanvas;

        [SerializeField] private CanvasGroup _boxesButtonsCanvasGroup;
        [SerializeField] private Text _unopenedBoxesCounterText;
        [SerializeField] private Text _refreshTickerText;

        [SerializeField] private VendingMachinePriceText[] _buttonPriceTags;
        [SerializeField] private GameObject _boxOpenFx;
        [SerializeField] private Animator _boxOpenAnimator;
        [SerializeField] private Animator _boxOpenBackgroundAnimator;
        [SerializeField] private SpriteRenderer _boxOpenBackgroundLogo;
        [SerializeField] private Animator _boxOpenUtilityBackgroundAnimator;
        [SerializeField] private Text _boxOpenUtilityText;
        [SerializeField] private Color _boxOpenUtilityTextKeysColor;
        [SerializeField] private Color _boxOpenUtilityTextColor;
        [SerializeField] private Text _bunniesToUnlockAmountText;
        [SerializeField] private GameObject _completeSetGameObject;
        [SerializeField] private Animator _completeSetAnimator;
        [SerializeField] private GameObject _boxOpenRarirty;
        [SerializeField] private Animator _boxOpenRarirtyAnimator;
        [SerializeField] private Collider _raycastCollider;
        [SerializeField] private VendingMachineButtonsController _machineButtonsController;
        [SerializeField] private GameObject _skipAnimationUI;

        private VendingMachineViewState _viewState;

        private BasicAnimationState _animationBehaviour;
        private BasicAnimationState _boxOpenRegularBackgroundAnimationBehaviour;
        private VendingMachineCompleteSetData _completeSetData;
        /// <summary>
        /// Null when the opened box holds no avatar; every rarity animator call checks it.
        /// </summary>
        private IdolRarityType? _avatarRarirty;
        private bool _isUtilityBox;
        /// <summary>
        /// Set by StartOpenBoxSequence and read by the animation hooks while a box opens.
        /// </summary>
        private GatchaContentsData _gatchaContentsData;
        private VendingMachineBox _currentBox;
        private bool _interactionDisabled;
        private Shadow[] _boxOpenUtilityShadows;
        private BKResource _firstBoxStatePrice;

        /// <summary>
        /// Carries the frontmost box in the pressed button's line and the button index.
        /// </summary>
        public readonly Signal<VendingMachineBox, int> OnHangingBoxTapped = new Signal<VendingMachineBox, int>();
        public readonly Signal<VendingMachineBox> OnFallenBoxTapped = new Signal<VendingMachineBox>();
        public readonly Signal<GatchaContentsData> OnBoxOpenAnimationFinishedSignal = new Signal<GatchaContentsData>();
        public readonly Signal StartCompletSetSignal = new Signal();
        public readonly Signal CompletSetUnlockAvatarSignal = new Signal();
        public readonly Signal OnCompletSetEnterIdleStateSignal = new Signal();
        private readonly int ANIMATION_OPEN_HASH = Animator.StringToHash("Open");

        private static readonly int BoxOpenBackgroundAnimationStateOpen = Animator.StringToHash("Open");
        private static readonly int BoxOpenBackgroundAnimationTriggerStopIdle = Animator.StringToHash("Stop_Idle");
        private static readonly int BoxOpenBackgroundAnimationStateClose = Animator.StringToHash("Close");

        private static readonly int BoxOpenBackgroundAnimationStateCompleteSetDone =
            Animator.StringToHash("CompleteSetDone");

        private static readonly int AnimationBoolisCompleteSet = Animator.StringToHash("isCompleteSet");
        private static readonly int CompletSetAnimationStateIdle = Animator.StringToHash("Idle");
        private static readonly int CompletSetAnimationTriggerStopIdle = Animator.StringToHash("Stop_Idle");
        private static readonly int CompletSetAnimationStateClose = Animator.StringToHash("Close");
        private static readonly int _boxOpenRarirtyAnimatorChoseType = Animator.StringToHash("Avatar Type");
        private static readonly int _boxOpenRarirtyAnimatorStartOut = Animator.StringToHash("Start out");
        private static readonly int _boxOpenRarirtyAnimationOutState = Animator.StringToHash("VM_Out_FX");
        private static readonly int _boxOpenUtilityLogoCoins = Animator.StringToHash("coins");
        private static readonly int _boxOpenUtilityLogoDices = Animator.StringToHash("dice");
        private static readonly int _boxOpenUtilityLogoCop = Animator.StringToHash("cop");
        private static readonly int AnimationSkipTrigger = Animator.StringToHash("Skip");

        /// <summary>
        /// SetHangingBoxes gives every slot a key, and an emptied slot holds null instead of being
        /// removed, because line and front lookups use the indexer and would throw on a missing
        /// key.
        /// </summary>
        private Dictionary<Vector3, VendingMachineBox> _hangingBoxesMatrix =
            new Dictionary<Vector3, VendingMachineBox>();

        /// <summary>
        /// Boxes that were dropped and not yet opened or destroyed; its count feeds the unopened
        /// counter.
        /// </summary>
        private readonly List<VendingMachineBox> _fallenBoxes = new List<VendingMachineBox>();

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        public bool InteractionDisabled
        {
            get { return _interactionDisabled; }
            // Blocks the box-button canvas and toggles the machine buttons together, so both input
            // paths close at once.
            set
            {
                _boxesButtonsCanvasGroup.blocksRaycasts = !value;
                _interactionDisabled = value;
                _machineButtonsController.ToggleInteractibility(!value);
            }
        }

        [Inject]
        public IRootCameraController RootCameraController { get; private set; }

        public int HangingBoxesCount
        {
            // Counts only non-null values, because emptied slots stay in the dictionary.
            get { return _hangingBoxesMatrix.Count(box => box.Value != null); }
        }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        public Transform FirstCameraWorldAnchor
        {
            get { return _firstCameraAnchor; }
        }

        public Vector3 FirstCameraWorldLookAt
        {
            // forward is a unit vector, so this is the point one unit in front of the anchor.
            get { return _firstCameraAnchor.position + _firstCameraAnchor.forward; }
        }

        public Transform SecondCameraWorldAnchor
        {
            get { return _secondCameraAnchor; }
        }

        public Vector3 SecondCameraWorldLookAt
        {
            get { return _secondCameraAnchor.position + _secondCameraAnchor.forward; }
        }

        public int CurrentFallenBoxesAmount
        {
            get { return _fallenBoxes.Count; }
        }

        public BKResource FirstBoxStatePrice
        {
            get { return _firstBoxStatePrice; }
            // Setting the price at once refreshes the tags and the free/normal button state.
            set
            {
                _firstBoxStatePrice = value;
                UpdatePriceTags();
            }
        }

        public bool IsFirstBoxState { get; set; }

        public VendingMachineViewState ViewState
        {
            get { return _viewState; }
            // All three roots are turned off first, then only the mapped one is turned on. The
            // world-space boxes canvas shows only in HighPoly, and the tap collider only outside
            // it.
            set
            {
                _highPolyRoot.SetActive(false);
                _lowPolyRoot.SetActive(false);
                _boxRoot.SetActive(false);

                Dictionary<VendingMachineViewState, GameObject> viewStateGameObjectMapping =
                    new Dictionary<VendingMachineViewState, GameObject>
                    {
                        {VendingMachineViewState.Box, _boxRoot},
                        {VendingMachineViewState.HighPoly, _highPolyRoot},
                        {VendingMachineViewState.LowPoly, _lowPolyRoot}
                    };
                viewStateGameObjectMapping[value].SetActive(true);

                _boxesCanvas.gameObject.SetActive(value == VendingMachineViewState.HighPoly);
                _raycastCollider.gameObject.SetActive(value != VendingMachineViewState.HighPoly);

                _viewState = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Starts in LowPoly, which hides the boxes canvas and enables the raycast collider.
            ViewState = VendingMachineViewState.LowPoly;

            _excessPivot.gameObject.SetActive(false);

            // Exit-promise sources used by StartOpenVendingContainerBox and OnStopIdleAnimation.
            _animationBehaviour = _animator.GetBehaviour<BasicAnimationState>();
            _boxOpenRegularBackgroundAnimationBehaviour = _boxOpenBackgroundAnimator.GetBehaviour<BasicAnimationState>();
        }

        public void Initialize()
        {
            // Needs the injected camera controller, so it must run after injection; the shadows
            // cached here are later recolored by ShowUtilityTextShadows.
            _boxesCanvas.worldCamera = RootCameraController.Camera3DEffects;
            _boxOpenUtilityShadows = _boxOpenUtilityText.GetComponents<Shadow>();
        }

        public void SetBunniesToUnlockAmount(int amount)
        {
            _bunniesToUnlockAmountText.text = amount.ToString();
        }

        public void StartOpenVendingContainerBox()
        {
            _animator.enabled = true;
            _animator.SetTrigger(ANIMATION_OPEN_HASH);
            // The animator is switched off again once the Open state exits.
            _animationBehaviour.GetExitPromise(ANIMATION_OPEN_HASH).Then(OnOpenVendingContainerBoxDone);
        }

        public void SoundLidFall()
        {
            SFXManager.Play("LidFall");
        }

        public void SoundShake()
        {
            SFXManager.Play("BigBoxShake");
        }

        private void OnOpenVendingContainerBoxDone()
        {
            _animator.enabled = false;
        }

        private void ClearHangingBoxes()
        {
            // Only the GameObjects are destroyed; the slot entries stay in place until
            // SetHangingBoxes overwrites them.
            foreach (VendingMachineBox box in _hangingBoxesMatrix.Values.Where(box => box != null))
            {
                Destroy(box.gameObject);
            }
        }

        public void ClearFallenBoxes()
        {
            foreach (VendingMachineBox box in _fallenBoxes.Where(box => box != null))
            {
                Destroy(box.gameObject);
            }

            _fallenBoxes.Clear();
        }

        public void UpdateUnopenedBoxesCounter()
        {
            _unopenedBoxesCounterText.text = CurrentFallenBoxesAmount.ToString();
        }

        public void OnBoxButtonClicked(int index)
        {
            if (InteractionDisabled)
            {
                return;
            }

            // If the sphere cast from the pointer hits anything under the fallen root, a fallen
            // box lies in front of the button and the press is ignored.
            bool AnyFallenBoxInThePath = Physics.SphereCastAll(
                    RootCamera.MainGameCamera.ScreenPointToRay(Input.mousePosition), _sphereCastSize).
                Any(hit => hit.collider.transform.IsChildOf(_fallenBoxesRoot));


            if (AnyFallenBoxInThePath)
            {
                return;
            }

            // Only the slot's x and y matter here, because GetNonEmptySlotsInLine scans every
            // depth along that line.
            Vector3 slot = VendingMachineUtils.IndexToSlot(index, _boxesMatrixDimensions);
            List<Vector3> linkedSlots = GetNonEmptySlotsInLine(slot);
            if (!linkedSlots.Any())
            {
                return;
            }

            // The line is sorted by ascending z, so the first entry is the frontmost box; for
            // example, boxes at z=1 and z=2 give the z=1 box.
            Vector3 boxFrontSlot = linkedSlots.First();
            VendingMachineBox boxToDrop = _hangingBoxesMatrix[boxFrontSlot];
            if (boxToDrop != null)
            {
                OnHangingBoxTapped.Dispatch(boxToDrop, index);
            }
        }

        public void DropBox(VendingMachineBox boxToDrop)
        {
            // Zeroing the local pose puts the box exactly on its pivot. Assigning parent keeps the
            // world pose, so the box then sits under the fallen root at the pivot's position and
            // rotation, before the forward nudge.
            boxToDrop.transform.localPosition = Vector3.zero;
            boxToDrop.transform.localRotation = Quaternion.identity;
            boxToDrop.transform.parent = _fallenBoxesRoot;
            boxToDrop.transform.position += boxToDrop.transform.forward * BOX_PRE_FALL_MOVEMENT_DISTANCE;

            // The slot must be looked up before AlignBoxesToFront moves boxes around; First throws
            // if the box is not in the matrix.
            _hangingBoxesMatrix[GetHangingBoxSlot(boxToDrop)] = null;

            _fallenBoxes.Add(boxToDrop);

            boxToDrop.PhysicsEnabled = true;

            // Pulls boxes behind the emptied slot forward and refreshes the price tags.
            AlignBoxesToFront();
            SFXManager.Play("BoxVend");
        }

        private Vector3 GetHangingBoxSlot(VendingMachineBox box)
        {
            // Reverse lookup by value, linear in the size of the matrix.
            return _hangingBoxesMatrix.First(pair => pair.Value == box).Key;
        }

        private List<Vector3> GetNonEmptySlotsInLine(Vector2 line)
        {
            // The depth count is total entries divided by slots per layer, using integer division;
            // for example, a 3x2 grid with 18 entries gives 3 layers, z = 0..2.
            int numberOfRows = _hangingBoxesMatrix.Values.Count / (int) (_boxesMatrixDimensions.x * _boxesMatrixDimensions.y);
            IEnumerable<int> rows = Enumerable.Range(0, numberOfRows);

            // Every (x, y, z) built here must already be a key, or the indexer throws.
            return rows.
                Select(z => new {slot = new Vector3(line.x, line.y, z)}).
                Where(a => _hangingBoxesMatrix[a.slot] != null).
                OrderBy(a => a.slot.z).
                Select(a => a.slot).
                ToList();
        }

        public bool IsRaycastHitMine(RaycastHit hit)
        {
            return hit.transform == _raycastCollider.transform;
        }

        private void MoveBoxOneSlotForward(Vector3 slotToMove)
        {
            // A box at z=0 has no slot ahead of it.
            if (slotToMove.z == 0)
            {
                return;
            }

            VendingMachineBox box = _hangingBoxesMatrix[slotToMove];
            // AttachAndRegisterBox overwrites the slot ahead, so callers must move boxes front
            // first; MoveLineBack does this by walking in ascending z.
            _hangingBoxesMatrix[slotToMove] = null;

            var newBoxSlot = new Vector3(slotToMove.x, slotToMove.y, slotToMove.z - 1);
            AttachAndRegisterBox(box, newBoxSlot);
        }

        private void AttachAndRegisterBox(VendingMachineBox box, Vector3 slot)
        {
            int slotIndex = VendingMachineUtils.SlotToIndex(slot, _boxesMatrixDimensions);
            Transform pivot;
            // An index past the pivot array parks the box on the hidden excess pivot.
            if (slotIndex < _boxPivots.Length)
            {
                pivot = _boxPivots[slotIndex];
            }
            else
            {
                pivot = _excessPivot;
            }

            if (box != null)
            {
                // worldPositionStays is false, so the box keeps its local offset and yaw relative
                // to the new pivot.
                box.transform.SetParent(pivot, false);
            }

            // Null is registered too, which is how empty slots get their keys.
            _hangingBoxesMatrix[slot] = box;
        }

        public void OnBoxOpenerClick()
        {
            if (InteractionDisabled)
            {
                return;
            }

            Vector3 mousePosition = Input.mousePosition;
            Ray cameraRay = RootCamera.MainGameCamera.ScreenPointToRay(mousePosition);
            RaycastHit hit;
            // Only colliders on the "Raycast" layer within 1000 units count; with no hit, the tap
            // is ignored.
            if (!Physics.Raycast(cameraRay, out hit, RAYCAST_RANGE,
                LayerMask.GetMask(BOX_OPENER_PANEL_LAYER_NAME)))
            {
                return;
            }

            // Picks the fallen box nearest the hit point among those closer than 0.25; for
            // example, boxes at 0.1 and 0.2 give the 0.1 one, and a lone box at 0.3 gives none.
            var fallenBox = _fallenBoxes.Select(box => new
            {
                box,
                distance = Vector3.Distance(box.transform.position, hit.point)
            }).Where(a => a.distance < OPEN_BOX_MAX_TAP_DISTANCE).OrderBy(a => a.distance).Select(a => a.box)
                .FirstOrDefault();

            if (fallenBox != null)
            {
                OnFallenBoxTapped.Dispatch(fallenBox);
            }
        }

        public IPromise StartOpenBoxSequence(VendingMachineBox box, GameObject currentAvatar, GameObject resultAvatar,
            GatchaContentsData gatchaContentsData, Sprite themeLogo, bool isDuplicate,
            VendingMachineCompleteSetData completeSetData)
        {
            _skipAnimationUI.SetActive(true);
            _completeSetData = completeSetData;
            _avatarRarirty = gatchaContentsData.Avatar == null ? null : (IdolRarityType?) gatchaContentsData.Avatar.Rarity;
            _isUtilityBox = box.Definition.GatchaData.BoxType == GatchaBoxType.Utility;

            _currentBox = box;
            _gatchaContentsData = gatchaContentsData;
            
            // Input stays off while the sequence runs. Removing the box from _fallenBoxes keeps it
            // out of tap selection and out of the unopened count.
            InteractionDisabled = true;
            box.PhysicsEnabled = false;
            _fallenBoxes.Remove(box);

            if (_isUtilityBox)
            {
                box.BoxInstance.GetComponent<VendingMachineUtilityBox>().InitilizeUtilityBoxType(gatchaContentsData);
            }

            if (themeLogo == null)
            {
                _boxOpenBackgroundLogo.gameObject.SafeSetActive(false);
            }
            else
            {
                _boxOpenBackgroundLogo.sprite = themeLogo;
                _boxOpenBackgroundLogo.gameObject.SafeSetActive(true);
            }

            IPromise startAnimationPromise = null;
            // A duplicate open receives both the current and the result avatar, and a single open
            // receives the complete-set data instead.
            if (isDuplicate)
            {
                startAnimationPromise = box.StartDuplicateOpenSequence(DelayedDispatcher, DisplayManager, this, currentAvatar,
                    resultAvatar, gatchaContentsData);
            }
            else
            {
                startAnimationPromise = box.StartSingleOpenSequence(DelayedDispatcher, DisplayManager, this, resultAvatar, gatchaContentsData,
                    completeSetData);
            }

            // Runs on both success and failure, hiding the skip button and clearing _currentBox,
            // which OnSkipAnimationClicked dereferences.
            startAnimationPromise.Finally(() =>
            {
                _skipAnimationUI.SetActive(false);
                _currentBox = null;
            });

            // The resolved and the rejected path both finish the open, so a failing animation
            // still destroys the box and dispatches OnBoxOpenAnimationFinishedSignal.
            return startAnimationPromise.Then(() => OnBoxOpenAnimationFinished(box, gatchaContentsData))
                .Catch(exception =>
                 {
                     JalsaVio.Log("Open Animation Exception " + exception, LogLevelType.Exception);
                     OnBoxOpenAnimationFinished(box, gatchaContentsData);
                 });
        }

        public void OnSkipAnimationClicked()
        {
            // _currentBox is set and cleared together with the skip UI, so it is non-null while
            // that UI is shown.
            _currentBox.OnSkipAnimationClicked();
        }

        public void OnStartOpenBox()
        {
            if (_isUtilityBox)
            {
                OnStartOpenUtilityBox();
            }
            else
            {
                // The complete-set flag is set before Play, so the Open state starts with it
                // already in place.
                _boxOpenBackgroundAnimator.SetBool(AnimationBoolisCompleteSet, _completeSetData != null);
                _boxOpenFx.SetActive(true);
                _boxOpenBackgroundAnimator.Play(BoxOpenBackgroundAnimationStateOpen);
                if (_avatarRarirty != null)
                {
                    _boxOpenRarirty.SetActive(true);
                    // The rarity value is offset by one, so a rarity whose value is 0 is sent as
                    // 1; nothing is sent when the box holds no avatar.
                    _boxOpenRarirtyAnimator.SetInteger(_boxOpenRarirtyAnimatorChoseType,
                        (int) _avatarRarirty + 1);
                }
            }
        }

        public void OnBoxSkipedToIdle()
        {
            // Skip triggers follow the start paths: utility boxes drive only the utility
            // background, and other boxes drive the background, the box-open animator and, when
            // there is an avatar, the rarity animator.
            if (_isUtilityBox)
            {
                _boxOpenUtilityBackgroundAnimator.SetTrigger(AnimationSkipTrigger);
            }
            else
            {
                _boxOpenBackgroundAnimator.SetTrigger(AnimationSkipTrigger);
                _boxOpenAnimator.SetTrigger(AnimationSkipTrigger);
                if (_avatarRarirty != null)
                    _boxOpenRarirtyAnimator.SetTrigger(AnimationSkipTrigger);
            }
        }

        private void OnStartOpenUtilityBox()
        {
            // Item types other than Keys, Energy and Cop leave the utility background and text
            // unchanged.
            switch (_gatchaContentsData.ItemType)
            {
                case PurchaseItemType.Keys:
                    _boxOpenUtilityBackgroundAnimator.SetTrigger(_boxOpenUtilityLogoCoins);

                    // Keys use the coins logo. Amounts at or above KeyMillion switch to the
                    // regular text color and get shadows in that magnitude's color, while smaller
                    // amounts keep the keys color with cleared shadows.
                    NumberDescriptionType gems_amount_type =
                        NumberUtils.DescriptionTypeForNumber(_gatchaContentsData.Amount);
                    _boxOpenUtilityText.text =
                        StringFormattingUtils.GetShortSuffixedNumberDisplay(_gatchaContentsData.Amount);
                    bool isBigNumber = gems_amount_type >= NumberDescriptionType.KeyMillion;
                    _boxOpenUtilityText.color = isBigNumber ? _boxOpenUtilityTextColor : _boxOpenUtilityTextKeysColor;
                    ShowUtilityTextShadows(isBigNumber, gems_amount_type.NumberColor());
                    break;
                case PurchaseItemType.Energy:
                    HandlUtilityBoxStartedOpenning(_gatchaContentsData.Amount, _boxOpenUtilityLogoDices);
                    break;
                case PurchaseItemType.Cop:
                    // Cop shows an amount of 1 rather than the contents amount.
                    HandlUtilityBoxStartedOpenning(1, _boxOpenUtilityLogoCop);
                    break;
            }
        }

        private void HandlUtilityBoxStartedOpenning(long amount, int trigger)
        {
            // Energy and Cop share this path: plain number text, regular color and cleared
            // shadows.
            _boxOpenUtilityBackgroundAnimator.SetTrigger(trigger);
            _boxOpenUtilityText.text = amount.ToString();
            _boxOpenUtilityText.color = _boxOpenUtilityTextColor;
            ShowUtilityTextShadows(false);
        }

        private void ShowUtilityTextShadows(bool doShow, Color? shadowColor = null)
        {
            if (_boxOpenUtilityShadows.IsNullOrEmpty())
            {
                return;
            }

            foreach (Shadow shadow in _boxOpenUtilityShadows)
            {
                // Shadows stay clear unless doShow is true and a color was given.
                shadow.effectColor = doShow ? shadowColor.HasValue ? shadowColor.Value : Color.clear : Color.clear;
            }
        }

        public void OnStopIdleAnimation()
        {
            if (_isUtilityBox)
            {
                _boxOpenUtilityBackgroundAnimator.SetTrigger(BoxOpenBackgroundAnimationTriggerStopIdle);
            }
            else
            {
                _boxOpenFx.SetActive(false);

                _boxOpenBackgroundAnimator.SetTrigger(BoxOpenBackgroundAnimationTriggerStopIdle);
                // The theme logo sprite is cleared only after the background's Close state exits,
                // so it stays visible through the close animation.
                _boxOpenRegularBackgroundAnimationBehaviour.GetExitPromise(BoxOpenBackgroundAnimationStateClose).Then(
                    () => _boxOpenBackgroundLogo.sprite = null);

                if (_avatarRarirty != null)
                {
                    // The rarity effect is deactivated only after its out state exits.
                    _boxOpenRarirtyAnimator.SetTrigger(_boxOpenRarirtyAnimatorStartOut);
                    _boxOpenRarirtyAnimator.GetBehaviour<BasicAnimationState>()
                        .GetExitPromise(_boxOpenRarirtyAnimationOutState).Then(() => _boxOpenRarirty.SetActive(false));
                }
            }
        }

        public void CompletSetUnlockAvatar()
        {
            CompletSetUnlockAvatarSignal.Dispatch();
        }

        private void OnBoxOpenAnimationFinished(VendingMachineBox box, GatchaContentsData gatchaContentsData)
        {
            // The box is destroyed before listeners receive the contents.
            Destroy(box.gameObject);
            OnBoxOpenAnimationFinishedSignal.Dispatch(gatchaContentsData);
        }

        public void DestroyFallenBox(VendingMachineBox box)
        {
            if (box == null)
            {
                return;
            }

            // A box that is not in the list is still destroyed.
            if (_fallenBoxes.Contains(box))
            {
                _fallenBoxes.Remove(box);
            }

            Destroy(box.gameObject);
        }

        public void SetHangingBoxes(List<VendingMachineBoxDefinition> gatchas)
        {
            ClearHangingBoxes();

            // Index i maps straight to a slot, so list order decides each box's place, and null
            // entries register empty slots.
            for (int i = 0; i < gatchas.Count; i++)
            {
                VendingMachineBoxDefinition gatcha = gatchas.ElementAt(i);
                VendingMachineBox currentBox = null;
                if (gatcha != null)
                {
                    // Each box comes from the shared prefab, and the definition's box object and
                    // its metadata are then loaded into it.
                    currentBox = Instantiate(_boxPrefab).GetComponent<VendingMachineBox>();
                    VendingMachineBoxPrefabMetadata metadata =
                        gatcha.BoxObject.GetComponent<VendingMachineBoxPrefabMetadata>();
                    currentBox.Definition = gatcha;
                    currentBox.LoadContent(gatcha.BoxObject, metadata);
                    currentBox.InitializeMembers(SFXManager);
                    currentBox.name = "Box " + i;
                    currentBox.PhysicsEnabled = false;
                    // A random yaw of up to 10 degrees and an x offset of up to 0.007 either way
                    // are applied. AttachAndRegisterBox parents without moving the box, so both
                    // stay relative to the pivot.
                    currentBox.transform.localRotation = Quaternion.Euler(0,
                        UnityEngine.Random.Range(-HANGING_BOX_RANDOM_ROTATION_OFFSET,
                            HANGING_BOX_RANDOM_ROTATION_OFFSET), 0);

                    currentBox.transform.localPosition = new Vector3(UnityEngine.Random.Range(
                        -HANGING_BOX_RANDOM_POSITION_OFFSET, HANGING_BOX_RANDOM_POSITION_OFFSET), 0, 0);
                }

                AttachAndRegisterBox(currentBox, VendingMachineUtils.IndexToSlot(i, _boxesMatrixDimensions));
            }

            // Alignment runs before OriginalSlot is recorded, so each box's original slot is its
            // place after being pulled forward.
            AlignBoxesToFront();
            SetBoxesOriginalPosition();
        }

        public void AlignBoxesToFront()
        {
            // For each empty front slot with a box somewhere behind it, the whole line shifts
            // forward one step at a time until the front slot is filled. For example, boxes at z=2
            // and z=3 take two passes and end at z=0 and z=1; the loop ends because that line
            // holds a box.
            List<Vector3> frontSlots = GetFrontWall();
            var emptySlotsInFront = frontSlots.Where(slot => _hangingBoxesMatrix[slot] == null);
            var emptySlotsInLineWithCandidates = emptySlotsInFront.Where(slot => GetNonEmptySlotsInLine(slot).Any());
            foreach (Vector3 candidate in emptySlotsInLineWithCandidates)
            {
                while (_hangingBoxesMatrix[candidate] == null)
                {
                    MoveLineBack(candidate);
                }
            }

            UpdatePriceTags();
        }
        
        public void SetBoxesOriginalPosition()
        {
            foreach (KeyValuePair<Vector3, VendingMachineBox> pair in _hangingBoxesMatrix)
            {
                if (pair.Value == null)
                {
                    continue;
                }

                // Records where each box sits now; empty slots are skipped.
                pair.Value.OriginalSlot = pair.Key;
            }
        }

        private void MoveLineBack(Vector2 line)
        {
            // Ascending z moves the front box first, so each box lands in a slot that is empty or
            // was just vacated.
            var boxesInLineToMoveForward = GetNonEmptySlotsInLine(line).OrderBy(slot => slot.z);
            foreach (Vector3 slotToMove in boxesInLineToMoveForward)
            {
                MoveBoxOneSlotForward(slotToMove);
            }
        }

        private List<Vector3> GetFrontWall()
        {
            // Takes the slots of the first x*y indices, for example indices 0 to 5 for a 3x2 grid.
            // UpdatePriceTags pairs them with tags and buttons by the same index.
            var amountOfBoxes = (int)(_boxesMatrixDimensions.x * _boxesMatrixDimensions.y);
            var boxIndices = Enumerable.Range(0, amountOfBoxes);
            IEnumerable<Vector3> frontSlots = boxIndices.Select(index =>
                VendingMachineUtils.IndexToSlot(index, _boxesMatrixDimensions));
            return frontSlots.ToList();
        }

        public void UpdateTickerText(TimeSpan timeToNextRefresh)
        {
            // Negative durations clamp to zero. For example, 1 day, 2 hours, 5 minutes and 9
            // seconds shows NEXT BUNDLE IN 26:05:09, because total hours are truncated to an int.
            timeToNextRefresh = TimeSpan.FromTicks(Math.Max(timeToNextRefresh.Ticks, 0));
            _refreshTickerText.text = string.Format(TICKER_TEXT_FORMAT, (int) timeToNextRefresh.TotalHours,
                timeToNextRefresh.Minutes, timeToNextRefresh.Seconds);
        }

        private void UpdatePriceTags()
        {
            // The Free button state applies only in first-box state with a zero premium price.
            bool isZeroGemsState = IsFirstBoxState && FirstBoxStatePrice.PremiumCurrency == 0; 
            _machineButtonsController.SetMachineState(isZeroGemsState ? VendingMachineButtonStateType.Free : VendingMachineButtonStateType.Normal, TimerRunner);

            List<Vector3> frontSlots = GetFrontWall();
            // Tag i reads front slot i, so there can be no more tags than front slots.
            for (var i = 0; i < _buttonPriceTags.Length; i++)
            {
                VendingMachinePriceText priceTag = _buttonPriceTags[i];
                Vector3 frontSlot = frontSlots[i];
                // ContainsKey guards calls made before SetHangingBoxes has filled the matrix, such
                // as setting FirstBoxStatePrice.
                bool shouldEnable = _hangingBoxesMatrix.ContainsKey(frontSlot) &&
                                    _hangingBoxesMatrix[frontSlot] != null;
                if (shouldEnable)
                {
                    priceTag.gameObject.SetActive(true);
                    VendingMachineBoxDefinition boxDefinition = _hangingBoxesMatrix[frontSlot].Definition;
                    // In first-box state, every filled front slot shows the first-box price
                    // instead of the box's own price.
                    int priceCents = IsFirstBoxState ? FirstBoxStatePrice.PremiumCurrency : boxDefinition.GatchaData.Price.PremiumCurrency;
                    priceTag.SetPrice(priceCents);
                }
                else
                {
                    priceTag.gameObject.SetActive(false);
                    // Only empty front slots get an explicit per-button state here.
                    _machineButtonsController.SetButtonState(i, VendingMachineButtonStateType.Disabled);
                }
            }
        }

        public void StartCompletSetAnimation()
        {
            _completeSetGameObject.SetActive(true);
        }

        public void ApplyCompleteSetDiceSkin(IDiceSkinAssets playerSkin)
        {
            _completeSetGameObject.ChangeDiceSkin(playerSkin);
            _completeSetGameObject.ChangeDiceParticleSkin(playerSkin);
        }

        private void ClearCompleteSetDiceSkin()
        {
            _completeSetGameObject.CleanDiceSkin();
            _completeSetGameObject.CleanDiceParticleSkin();
        }

        public void OnCompleteSetUIClosed()
        {
            // The exit callback is attached before the triggers fire; once the Close state exits,
            // the complete-set object is hidden and its dice skin cleared.
            var vm = _completeSetAnimator.GetBehaviour<BasicAnimationState>();
            vm.GetExitPromise(CompletSetAnimationStateClose).Then(() =>
            {
                _completeSetGameObject.SetActive(false);
                ClearCompleteSetDiceSkin();
            });
            _completeSetAnimator.SetTrigger(CompletSetAnimationTriggerStopIdle);
            // The box-open background is told at the same moment that the complete set is done.
            _boxOpenBackgroundAnimator.SetTrigger(BoxOpenBackgroundAnimationStateCompleteSetDone);
        }
    }
}
