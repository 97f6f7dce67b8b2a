/*
 * Drives one theme card in the inventory list. BoxActiveState (Locked, Unlocked, Used, Invisible)
 * decides which frames, lock and buttons are visible. PopulateBox instantiates the theme's box
 * model and its mini board inside it, after which the card counts as loaded. Open, close, use and
 * buy animations are Animator triggers on _currentAnimator, and each is skipped while the card is
 * not loaded. Use and buy start RecalculatePosition, which dispatches BoxResize every frame while
 * _currentlyChangingDimensions is true; an animation promise or CleanUp clears that flag.
 */
using System.Collections;
using BoardKings;
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using RSG;

namespace BoardKings.Inventory
{
    /// <summary>
    /// Implements ISnappingListItem so the scroll snapper can place it through its transform.
    /// </summary>
    public class InventoryThemeBoxController : MonoBehaviour, ISnappingListItem
    {
        /// <summary>
        /// Trigger parameter hashes, fired with SetTrigger to move the card between states.
        /// </summary>
        private static readonly int AnimationTriggerOpenBox = Animator.StringToHash("Open");
        private static readonly int AnimationTriggerCloseBox = Animator.StringToHash("Close");
        private static readonly int AnimationTriggerUseBox = Animator.StringToHash("Use");
        private static readonly int AnimationTriggerBuyBox = Animator.StringToHash("Buy");

        /// <summary>
        /// State name hashes, used with Play to jump into a state and to key BasicAnimationState's
        /// enter and exit promises.
        /// </summary>
        private static readonly int AnimationCloseBox = Animator.StringToHash("CloseBox");
        private static readonly int AnimationUseBox = Animator.StringToHash("UsedBox");
        private static readonly int AnimationPostBuyBox = Animator.StringToHash("PostBuyBox");
        private static readonly int AnimationOpenNewTheme = Animator.StringToHash("OpenNewTheme");
        
        //Signals
        public readonly Signal<int> BoxClicked = new Signal<int>();
        public readonly Signal<int> UseThemeClicked = new Signal<int>();
        public readonly Signal<int> BuyThemeClicked = new Signal<int>();
        /// <summary>
        /// Dispatched every frame by RecalculatePosition while the card's size is animating.
        /// </summary>
        public readonly Signal<int> BoxResize = new Signal<int>();

        //Consts
        private const string BOX_GAMEOBJECT_NAME = "BoxHolder";
        /// <summary>
        /// Matched by name prefix inside the box to find where the mini board is attached.
        /// </summary>
        private const string MINI_MAP_ROOT_GAMEOBJECT_NAME = "Avatar_Holder";
        private const string BOX_LAYER_NAME = "UI";
        /// <summary>
        /// Mesh renderers get this order so they draw before renderers left at order 0 in the same
        /// sorting layer.
        /// </summary>
        private const int BOX_LAYER_SORTING_ORDER = -1;
        
        //Editor
        [SerializeField] private Transform _boxRoot;
        [SerializeField] private RuntimeAnimatorController _animationController;
        [SerializeField] private GameObject _lock;
        [SerializeField] private GameObject _buyButton;
        [SerializeField] private Text _buyButtonText;
        [SerializeField] private GameObject _useThemeButton;
        [SerializeField] private GameObject _currentlySelected;
        [SerializeField] private GameObject _currentlyUnselected;
        [SerializeField] private GameObject _loading;
        [SerializeField] private Animator _currentAnimator;

        //Data
        private InventoryBoxStateType _boxActiveState;
        private GameObject _instantiatedBox;
        private GameObject _instantiatedMiniMap;
        /// <summary>
        /// True while RecalculatePosition should keep running; it also stops a second coroutine
        /// from being started.
        /// </summary>
        private bool _currentlyChangingDimensions;
        private InventoryThemeBoxAssets _currentBoxAssets;
        /// <summary>
        /// Null or zero means there is no price; cleared after a purchase so the buy button is not
        /// shown again.
        /// </summary>
        private BKResource? _buyThemePrice;
        private IResourcesModel _resourcesModel;
        /// <summary>
        /// Captured in Initialize so the price text can go back to it after being tinted as
        /// unaffordable.
        /// </summary>
        private Color _buyThemeTextOriginalColor;

        //Public Operators
        //-------------------------------------------------------------
        public InventoryBoxStateType BoxActiveState
        {
            get => _boxActiveState;
            set
            {
                // Runs with the new value before the field is stored, so ApplyBoxState must work
                // from its argument, not from BoxActiveState.
                ApplyBoxState(value);
                _boxActiveState = value;
            }
        }

        public int ItemIndex { get; private set; }
        
        /// <summary>
        /// Needs both instances; if the box has no Avatar_Holder node, the mini board is never
        /// made, the card never counts as loaded, and every guarded animation is skipped.
        /// </summary>
        private bool IsBoxLoaded => _instantiatedBox != null && _instantiatedMiniMap != null;

        //Public Methods
        //-------------------------------------------------------------
        public void Initialize(int themeIndex, IResourcesModel resourcesModel)
        {
            _resourcesModel = resourcesModel;
            _buyThemeTextOriginalColor = _buyButtonText.color;
            
            ItemIndex = themeIndex;
            // Locked shows the unselected frame and the lock until the owner sets another state.
            BoxActiveState = InventoryBoxStateType.Locked;
            // The loading indicator stays on until PopulateBox finishes.
            _loading.SafeSetActive(true);
        }

        //Populate
        //-------------------------------------------------------------
        public void PopulateBox(InventoryThemeBoxAssets boxData, BKResource? buyThemePrice)
        {
            _buyThemePrice = buyThemePrice;
            
            // Repopulating replaces earlier instances; nulling the fields at once makes
            // IsBoxLoaded false, even though Unity destroys the objects only at the end of the
            // frame.
            if (_instantiatedBox != null)
            {
                Destroy(_instantiatedBox);
                _instantiatedBox = null;
            }
            
            if (_instantiatedMiniMap != null)
            {
                Destroy(_instantiatedMiniMap);
                _instantiatedMiniMap = null;
            }
            
            _currentBoxAssets = boxData;
            // The box must exist before the mini board, because the mini board's parent is looked
            // up inside it.
            CreateAndReparentBox(boxData.Box);
            GameObject miniBoard = boxData.MiniBoard;
            CreateAndReparentMiniMap(miniBoard);
            
            _loading.SafeSetActive(false);
        }

        public InventoryThemeBoxAssets GetBoxAssets()
        {
            return _currentBoxAssets;
        }

        //Load
        //-------------------------------------------------------------
        private void CreateAndReparentBox(GameObject box)
        {
            _instantiatedBox = Instantiate(box);
            _instantiatedBox.name = BOX_GAMEOBJECT_NAME;
            SetLayerToObject(_instantiatedBox);
            
            // Any Animator on the prefab is removed so that only _currentAnimator animates the
            // card.
            Animator boxAnimator = _instantiatedBox.GetComponent<Animator>();
            if (boxAnimator != null)
            {
                Destroy(boxAnimator);
            }
            
            // Parented keeping local values, then pinned to the root's origin with no rotation.
            _instantiatedBox.transform.SetParent(_boxRoot, false);
            _instantiatedBox.transform.localPosition = Vector3.zero;
            _instantiatedBox.transform.localRotation = Quaternion.identity;
            
            _currentAnimator.runtimeAnimatorController = _animationController;
        }
        
        private void CreateAndReparentMiniMap(GameObject miniMap)
        {
            // Without a node whose name starts with Avatar_Holder, this returns and
            // _instantiatedMiniMap stays null.
            Transform miniMapRoot = GameObjectUtils.FindStartsWithNamedNode(_instantiatedBox, MINI_MAP_ROOT_GAMEOBJECT_NAME);
            
            if (miniMapRoot == null)
            {              
                return;
            }
            
            _instantiatedMiniMap = Instantiate(miniMap);
            SetLayerToObject(_instantiatedMiniMap);
            _instantiatedMiniMap.transform.SetParent(miniMapRoot, false);
        }
        
        private void SetLayerToObject(GameObject obj)
        {
            // Every child moves to the UI layer, and both skinned and plain mesh renderers get
            // sorting order -1.
            int layerToMove = LayerMask.NameToLayer(BOX_LAYER_NAME);
            obj.ApplyLayerToAllChildren(layerToMove);

            obj.ApplyActionOnAllChildren<SkinnedMeshRenderer>((objRenderer) =>
            {
                objRenderer.sortingOrder = BOX_LAYER_SORTING_ORDER;
            });
           
            obj.ApplyActionOnAllChildren<MeshRenderer>((objRenderer) =>
            {
                objRenderer.sortingOrder = BOX_LAYER_SORTING_ORDER;
            });
        }

        //Event Handling
        //-------------------------------------------------------------
        public void OnBoxClick()
        {
            BoxClicked.Dispatch(ItemIndex);
        }

        //Share Animation
        //-------------------------------------------------------------
        public void OpenBox()
        {
            PlayOpenAnimation();
            // The animation needs a loaded box, but the button update runs either way.
            ApplyUseBuyState(true);
        }
        
        public void CloseBox()
        {
            PlayCloseAnimation();
            ApplyUseBuyState(false);
        }

        /// <summary>
        /// The use button is changed only on a loaded Unlocked card, and the buy button only on a
        /// Locked card, which never shows it without a price. With show true and a price of 500
        /// premium currency, the button shows the amount formatted by GetCommaCurrency, tinted
        /// NotEnoughRss if the player can't afford it. With show true and no price,
        /// shouldShowBuyBottom is false and the button is left as it is. With show false, the
        /// button is hidden.
        /// </summary>
        public void ApplyUseBuyState(bool show)
        {
            if (BoxActiveState == InventoryBoxStateType.Unlocked && IsBoxLoaded)
            {
                _useThemeButton.SafeSetActive(show);
            }

            bool hasPrice = !BKResource.IsNullOrZero(_buyThemePrice);

            bool shouldShowBuyBottom = !show || hasPrice;

            if (BoxActiveState == InventoryBoxStateType.Locked && shouldShowBuyBottom)
            {
                _buyButton.SafeSetActive(show);
                if (show && hasPrice)
                {
                    _buyButtonText.text = _buyThemePrice.Value.PremiumCurrency.GetCommaCurrency();
                    
                    _buyButtonText.color = _resourcesModel.CanPlayerAffordResource(_buyThemePrice.Value) ? _buyThemeTextOriginalColor : BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
                }
            }
        }

        public void ForceClosedState()
        {
            if(IsBoxLoaded == false)
            {
                return;
            }
            
            // Normalized time 1 starts the CloseBox state at its end, so the card shows its closed
            // pose at once, with no transition.
            _currentAnimator.Play(AnimationCloseBox, -1, 1);
        }

        public void UseBox()
        {
            // The buttons are hidden even when the box is not loaded.
            _useThemeButton.SafeSetActive(false);
            _buyButton.SafeSetActive(false);

            if(IsBoxLoaded == false)
            {
                return;
            }
            
            // Entering the UsedBox state starts the resize loop unless one is already running, and
            // leaving it stops the loop; both promises are attached before the trigger is set.
            BasicAnimationState animationState = _currentAnimator.GetBehaviour<BasicAnimationState>();

            animationState.GetEnterPromise(AnimationUseBox).Then(() =>
            {
                if (_currentlyChangingDimensions == false)
                {
                    _currentlyChangingDimensions = true;
                    StartCoroutine(RecalculatePosition());
                }
            });

            animationState.GetExitPromise(AnimationUseBox).Then(() => { _currentlyChangingDimensions = false; });
            PlayUseAnimation();
        }

        public void PlayBuyThemeEffect(bool isThemeChanged)
        {
            // Clearing the price keeps ApplyUseBuyState from showing the buy button again.
            _buyThemePrice = null;
            BoxActiveState = InventoryBoxStateType.Unlocked;
            PlayBuyAnimation();

            // The resize loop starts at once. If the theme did not change, it stops when
            // PostBuyBox is entered. If it did change, the owner then calls UseBox, which finds
            // the flag set and relies on its UsedBox exit promise to stop the loop.
            if (_currentlyChangingDimensions == false)
            {
                _currentlyChangingDimensions = true;
                StartCoroutine(RecalculatePosition());
                
                if (isThemeChanged == false)
                {
                    BasicAnimationState animationState = _currentAnimator.GetBehaviour<BasicAnimationState>();
                    animationState.GetEnterPromise(AnimationPostBuyBox).Then(() => { _currentlyChangingDimensions = false; });
                }
            }
        }
        
        /// <summary>
        /// Checks the flag, waits for the end of the frame, then dispatches; if the flag is cleared
        /// during the wait, one last BoxResize still goes out.
        /// </summary>
        private IEnumerator RecalculatePosition()
        {
            while (_currentlyChangingDimensions)
            {
                // ReSharper disable once Unity.YieldNotInCoroutine
                yield return new WaitForEndOfFrame();
                BoxResize.Dispatch(ItemIndex);
            }
        }

        public void ForceUsedState()
        {
            if(IsBoxLoaded == false)
            {
                return;
            }
            
            // Starts the UsedBox state at its end, so no resize loop or promises are involved.
            _currentAnimator.Play(AnimationUseBox, -1, 1);
        }

        public void OnUseThemeClick()
        {
            UseThemeClicked.Dispatch(ItemIndex);
        }
        
        public void OnBuyThemeClick()
        {
            BuyThemeClicked.Dispatch(ItemIndex);
        }
        
        //Animation
        //-------------------------------------------------------------
        private void PlayOpenAnimation()
        {
            if(IsBoxLoaded == false)
            {
                return;
            }
            
            _currentAnimator.SetTrigger(AnimationTriggerOpenBox);
        }

        private void PlayCloseAnimation()
        {
            if(IsBoxLoaded == false)
            {
                return;
            }
            
            _currentAnimator.SetTrigger(AnimationTriggerCloseBox);
        }

        private void PlayUseAnimation()
        {
            if(IsBoxLoaded == false)
            {
                return;
            }
            
            _currentAnimator.SetTrigger(AnimationTriggerUseBox);
        }

        private void PlayBuyAnimation()
        {
            // Button and lock changes apply even when the box is not loaded; only the trigger
            // needs the model.
            _useThemeButton.SafeSetActive(true);
            _buyButton.SafeSetActive(false);
            _lock.SafeSetActive(false);

            if(IsBoxLoaded == false)
            {
                return;
            }
            
            _currentAnimator.SetTrigger(AnimationTriggerBuyBox);
        }
        
        public void PlayOpenNewThemeAnimation()
        {
            // Plays the OpenNewTheme state directly instead of going through a trigger.
            _currentAnimator.Play(AnimationOpenNewTheme);
        }

        //State Apply
        //-------------------------------------------------------------
        private void ApplyBoxState(InventoryBoxStateType state)
        {
            // The model is turned back on for every state, so leaving Invisible brings it back.
            if(IsBoxLoaded)
            {
                _instantiatedBox.SafeSetActive(true);
            }
            
            // Everything is switched off first, so each state only has to turn on its own
            // elements.
            _currentlySelected.SafeSetActive(false);
            _currentlyUnselected.SafeSetActive(false);
            _lock.SafeSetActive(false);
            _buyButton.SafeSetActive(false);
            _useThemeButton.SafeSetActive(false);
            
            switch (state)
            {
                case InventoryBoxStateType.Locked:
                    _currentlyUnselected.SafeSetActive(true);
                    _lock.SafeSetActive(true);
                    break;
                case InventoryBoxStateType.Unlocked:
                    _currentlyUnselected.SafeSetActive(true);
                    break;
                case InventoryBoxStateType.Used:
                    _currentlySelected.SafeSetActive(true);
                    break;
                // Only the model is hidden here; the frames and buttons were already turned off
                // above.
                case InventoryBoxStateType.Invisible:
                    if(IsBoxLoaded)
                    {
                        _instantiatedBox.SafeSetActive(false);
                    }
                    
                    break;
                // An unknown value is logged and leaves every frame and button off.
                default:
                    MideRel.Logs.JalsaVio.Log("Unknown InventoryBoxStateType " + state);
                    return;
            }
        }

        public void CleanUp()
        {
            // Any running RecalculatePosition ends at its next check of the flag.
            _currentlyChangingDimensions = false;
        }

        /// <summary>
        /// Explicit ISnappingListItem implementation that gives the snapper this component's
        /// transform.
        /// </summary>
        Transform ISnappingListItem.transform => transform;
    }
}
