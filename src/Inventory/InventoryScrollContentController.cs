/*
 * Manages a list of theme boxes that snap into place as the user scrolls the inventory. Initialize
 * creates one InventoryThemeBoxController per theme, gives them to _scrollSnapper and subscribes
 * to their signals. Show then moves the list to the theme in use and applies every box's state.
 * Two indexes are kept: _currentOpenBoxIndex follows the box the snapper settles on, and
 * _currentUsedBoxIndex marks the theme in use, which open and close requests never animate. Box
 * clicks and use or buy presses are sent upward through ActiveBoxChanged, RequestThemeChange and
 * RequestThemeBuy. The owner sends results back through PopulateBoxAssetsToController,
 * PlayBuyThemeEffect, OpenNewTheme and HideThemeBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Inventory
{
    public class InventoryScrollContentController : BaseScrollContentController
    {
        /// <summary>
        /// Receives a new logo whenever the snapped or used theme changes while logos are enabled,
        /// and is cleared on Hide.
        /// </summary>
        [SerializeField] private InventoryThemeLogoController _themeLogoController;

        //Signals
        public readonly Signal<int> ActiveBoxChanged = new Signal<int>();
        /// <summary>
        /// Dispatched with the theme index after the box has already been switched to Used, so
        /// listeners only need to carry out the change itself.
        /// </summary>
        public readonly Signal<int> RequestThemeChange = new Signal<int>();
        /// <summary>
        /// Only forwards the clicked index; the box's own state changes later, when the owner calls
        /// PlayBuyThemeEffect.
        /// </summary>
        public readonly Signal<int> RequestThemeBuy = new Signal<int>();
        
        //Data
        private List<InventoryThemeBoxController> _themeBoxesControllers;
        /// <summary>
        /// Box the snapper last settled on, or the index given to Show;
        /// PopulateBoxAssetsToController uses it to open a box whose assets arrive late.
        /// </summary>
        private int _currentOpenBoxIndex;
        /// <summary>
        /// OpenBox and CloseBox ignore this index, so the used box keeps its Used pose while the
        /// list scrolls.
        /// </summary>
        private int _currentUsedBoxIndex;
        /// <summary>
        /// Supplied by the owner in Initialize and run on each box during Show to set its
        /// BoxActiveState.
        /// </summary>
        private System.Action<InventoryThemeBoxController> _applyBoxStateToController;
        private ISFXManager _sfxManager;
        private IResourcesModel _resourcesModel;

        /// <summary>
        /// Set by Show; when false, snapping no longer swaps the logo.
        /// </summary>
        private bool _logoEnabled = true;

        //Public Methods
        //-------------------------------------------------------------
        public void Initialize(int themeCount, System.Action<InventoryThemeBoxController> applyBoxStateToController, ISFXManager SFXManager, IResourcesModel resourcesModel)
        {
            // Must be set before CreateThemeBoxControllers, which passes it to each box's
            // Initialize.
            _resourcesModel = resourcesModel;
            _applyBoxStateToController = applyBoxStateToController;
            _themeBoxesControllers = CreateThemeBoxControllers(themeCount);
            _sfxManager = SFXManager;
            // The list is in theme order, so the snapper's item indexes line up with theme
            // indexes.
            _scrollSnapper.Initialize(_themeBoxesControllers.Cast<ISnappingListItem>().ToList());
            // Listeners are added once here; RemoveListeners is the matching teardown.
            AddListeners();
        }

        /// <summary>
        /// Box animations are skipped until a box's assets exist, so after loading them this
        /// re-applies the logo, open and used state for the open or used index. Example: Show(3)
        /// runs before theme 3 is loaded, so ForceBoxUsed(3) does nothing; when the assets arrive,
        /// OpenBox(3) returns early because 3 is the used index, and ForceBoxUsed(3) then puts the
        /// box in its used pose.
        /// </summary>
        public void PopulateBoxAssetsToController(int themeIndex, InventoryThemeBoxAssets boxData, BKResource? buyThemePrice)
        {
            InventoryThemeBoxController currentController = GetThemeBoxController(themeIndex);
            // An out-of-range index has already been logged by GetThemeBoxController, so there is
            // nothing to populate.
            if (currentController == null)
            {
                return;
            }

            currentController.PopulateBox(boxData, buyThemePrice);
            if (themeIndex == _currentOpenBoxIndex)
            {
                ChangeThemeLogo(themeIndex);
                OpenBox(themeIndex);
            }

            if (themeIndex == _currentUsedBoxIndex)
            {
                ForceBoxUsed(themeIndex);
            }
        }

        public void Show(int currentActiveIndex, bool showLogo, bool isInterctable)
        {
            _currentOpenBoxIndex = currentActiveIndex;
            _currentUsedBoxIndex = currentActiveIndex;
            
            SetScrollIntractability(isInterctable);
            // The content jumps straight to the used theme before any box state is applied.
            _scrollSnapper.ApplyContentPositionToIndex(_currentOpenBoxIndex);
            // The owner callback sets each BoxActiveState, which turns off every button, so the
            // use/buy and used-pose steps must come after it or they would be overwritten.
            ApplyBoxStateToAll();
            ApplyUseBuyState(_currentUsedBoxIndex);
            // Jumps the used box to the end of its Used animation instead of playing it.
            ForceBoxUsed(_currentUsedBoxIndex);
            
            // Stored so that OnBoxSnapped respects the same flag later.
            _logoEnabled = showLogo;
            if(_logoEnabled)
            {
                ChangeThemeLogo(_currentUsedBoxIndex);
            }
        }

        /// <summary>
        /// Puts every box in its closed pose and stops any resize loop, then removes all logos;
        /// boxes and listeners stay in place for the next Show.
        /// </summary>
        public void Hide()
        {
            _themeBoxesControllers.ForEach((controller) => ForceBoxClose(controller.ItemIndex));
            _themeBoxesControllers.ForEach((controller) => CleanUpBox(controller.ItemIndex));
            ClearThemeLogo();
        }

        private void AddListeners()
        {
            foreach (InventoryThemeBoxController controller in _themeBoxesControllers)
            {
                controller.BoxClicked.AddListener(OnBoxClickInitiated);
                controller.UseThemeClicked.AddListener(OnUseThemeClicked);
                controller.BuyThemeClicked.AddListener(OnBuyThemeClicked);
                // BoxResize, which a box dispatches every frame while its use or buy sizing runs,
                // is routed to ForceItemToCenter.
                controller.BoxResize.AddListener(ForceItemToCenter);
            }

            // The snapper's activate and deactivate requests feed OpenBox and CloseBox, which both
            // skip the used index.
            _scrollSnapper.ItemChanged.AddListener(OnBoxSnapped);
            _scrollSnapper.RequestItemActivate.AddListener(OpenBox);
            _scrollSnapper.RequestItemDeActivate.AddListener(CloseBox);
        }

        /// <summary>
        /// Must mirror AddListeners exactly; a handler left out here would keep calling into this
        /// controller.
        /// </summary>
        public void RemoveListeners()
        {
            foreach (InventoryThemeBoxController controller in _themeBoxesControllers)
            {
                controller.BoxClicked.RemoveListener(OnBoxClickInitiated);
                controller.UseThemeClicked.RemoveListener(OnUseThemeClicked);
                controller.BuyThemeClicked.RemoveListener(OnBuyThemeClicked);
                controller.BoxResize.RemoveListener(ForceItemToCenter);
            }
            _scrollSnapper.ItemChanged.RemoveListener(OnBoxSnapped);
            _scrollSnapper.RequestItemActivate.RemoveListener(OpenBox);
            _scrollSnapper.RequestItemDeActivate.RemoveListener(CloseBox);
        }

        private void ApplyBoxStateToAll()
        {
            _themeBoxesControllers.ForEach(ApplyBoxState);
        }

        private void ApplyBoxState(InventoryThemeBoxController controller)
        {
            _applyBoxStateToController.SafeInvoke(controller);
        }
        
        //Event Handlers
        //-------------------------------------------------------------
        private void OnBoxSnapped(int themeIndex)
        {
            // Called from the snapper's ItemChanged; the snapped index becomes the open one before
            // listeners are told.
            _currentOpenBoxIndex = themeIndex;
            
            if(_logoEnabled)
            {
                ChangeThemeLogo(themeIndex);
            }
            
            ActiveBoxChanged.Dispatch(themeIndex);
        }

        private void OnBoxClickInitiated(int themeIndex)
        {
            _sfxManager.Play("GeneralClick");
            // Only plays the click sound and asks the snapper to move; _currentOpenBoxIndex
            // changes later, in OnBoxSnapped.
            _scrollSnapper.SnapToItemIndex(themeIndex);
        }

        private void OnUseThemeClicked(int themeIndex)
        {
            // The used box is switched first, so box states already show the new choice when
            // listeners handle the request.
            SwitchSelectedBox(themeIndex);
            RequestThemeChange.Dispatch(themeIndex);
        }
        
        private void OnBuyThemeClicked(int themeIndex)
        {
            RequestThemeBuy.Dispatch(themeIndex);
        }

        //Logo
        //-------------------------------------------------------------
        private void ChangeThemeLogo(int themeIndex)
        {
            Sprite themeLogo = TryGetThemeLogo(themeIndex);
            // A theme with no loaded assets or no logo clears all logos rather than leaving the
            // previous theme's logo on screen.
            if (themeLogo == null)
            {
                _themeLogoController.ClearAllLogos();
                return;
            }
            
            _themeLogoController.ApplyThemeLogo(themeLogo);
        }

        /// <summary>
        /// Returns null both for an out-of-range index and for a box not yet populated, so callers
        /// treat both as having no logo.
        /// </summary>
        private Sprite TryGetThemeLogo(int themeIndex)
        {
            InventoryThemeBoxController boxController = GetThemeBoxController(themeIndex);

            if (boxController == null)
            {
                return null;
            }

            if (boxController.GetBoxAssets() == null)
            {
                return null;
            }

            return boxController.GetBoxAssets().Logo;
        }
        
        private void ClearThemeLogo()
        {
            _themeLogoController.ClearAllLogos();
        }

        //Box State Specific
        //-------------------------------------------------------------
        private void OpenBox(int themeIndex)
        {
            // The used box is left out of snapper-driven opening so its Used pose is not replaced
            // by the Open trigger.
            if (_currentUsedBoxIndex == themeIndex)
            {
                return;
            }
            GetThemeBoxController(themeIndex).OpenBox();
        }

        private void UseBox(int themeIndex)
        {
            GetThemeBoxController(themeIndex).UseBox();
        }

        private void ForceBoxUsed(int themeIndex)
        {
            GetThemeBoxController(themeIndex).ForceUsedState();
        }

        private void ApplyUseBuyState(int themeIndex)
        {
            GetThemeBoxController(themeIndex).ApplyUseBuyState(true);
        }

        private void CloseBox(int themeIndex)
        {
            // Scrolling away from the used box leaves it in its Used pose.
            if (_currentUsedBoxIndex == themeIndex)
            {
                return;
            }
            
            GetThemeBoxController(themeIndex).CloseBox();
        }
        
        private void ForceBoxClose(int themeIndex)
        {
            GetThemeBoxController(themeIndex).ForceClosedState();
        }
        
        private void CleanUpBox(int themeIndex)
        {
            GetThemeBoxController(themeIndex).CleanUp();
        }

        /// <summary>
        /// Does for one box what Hide does for all, without touching the logos.
        /// </summary>
        public void ResetBox(int themeIndex)
        {
            ForceBoxClose(themeIndex);
            CleanUpBox(themeIndex);
        }

        /// <summary>
        /// The box plays its buy effect first. When the purchase also changed the theme,
        /// SwitchSelectedBox makes this box the used one, and its UseBox finds the resize loop
        /// already running.
        /// </summary>
        public void PlayBuyThemeEffect(int newSelected, bool isThemeChanged)
        {
            GetThemeBoxController(newSelected).PlayBuyThemeEffect(isThemeChanged);
            
            if (isThemeChanged)
            {
                SwitchSelectedBox(newSelected);
            }
        }
        
        /// <summary>
        /// The used index is updated before CloseBox runs so that CloseBox's guard lets the old box
        /// close. Example: used is 2 and 5 is chosen; the index becomes 5, box 2 turns Unlocked and
        /// box 5 Used, CloseBox(2) passes because 2 is no longer the used index, and box 5 then
        /// plays its use animation.
        /// </summary>
        private void SwitchSelectedBox(int newSelected)
        {
            int previousUsedBoxIndex = _currentUsedBoxIndex;

            _currentUsedBoxIndex = newSelected;
            GetThemeBoxController(previousUsedBoxIndex).BoxActiveState = InventoryBoxStateType.Unlocked;
            GetThemeBoxController(newSelected).BoxActiveState = InventoryBoxStateType.Used;

            CloseBox(previousUsedBoxIndex);
            UseBox(newSelected);
        }
        
        /// <summary>
        /// Returns null and logs an error through JalsaVio when the index is negative or not below
        /// the box count; with 4 boxes, index 4 logs and returns null.
        /// </summary>
        private InventoryThemeBoxController GetThemeBoxController(int themeIndex)
        {
            if (themeIndex >= 0 && _themeBoxesControllers.Count > themeIndex)
            {
                return _themeBoxesControllers[themeIndex];
            }

            JalsaVio.Log("Out of bounds when trying to retrieve theme box controller index " + themeIndex, LogLevelType.Error);
            return null;
        }

        public void HideThemeBox(int themeIndex)
        {
            // Invisible hides both the box model and all of its buttons and frames.
            GetThemeBoxController(themeIndex).BoxActiveState = InventoryBoxStateType.Invisible;
        }
        
        //-------------------------------------------------------------
        private List<InventoryThemeBoxController> CreateThemeBoxControllers(int boxesCount)
        {
            List<InventoryThemeBoxController> outList = new List<InventoryThemeBoxController>();
            
            // The loop index becomes each box's ItemIndex, so list position, ItemIndex and theme
            // index all match.
            for(int themeIndex = 0; themeIndex < boxesCount; themeIndex++)
            {
                GameObject instantiatedObject = Instantiate(_genericItem);
                // Passing false keeps the prefab's local values under _itemRoot; scale and
                // position are then reset to one and zero.
                instantiatedObject.transform.SetParent(_itemRoot, false);
                InventoryThemeBoxController boxController = instantiatedObject.GetComponent<InventoryThemeBoxController>();

                if (boxController != null)
                {
                    boxController.Initialize(themeIndex, _resourcesModel);
                }
                
                RectTransform rectTransform = instantiatedObject.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    rectTransform.localScale = Vector3.one;
                    rectTransform.localPosition = Vector3.zero;
                }
                
                outList.Add(boxController);
            }

            return outList;
        }
        
        //New Theme
        //-------------------------------------------------------------
        public void OpenNewTheme(int themeIndex)
        {
            // The state is set to Unlocked first, so frames and buttons are correct before the
            // new-theme animation starts.
            GetThemeBoxController(themeIndex).BoxActiveState = InventoryBoxStateType.Unlocked;
            GetThemeBoxController(themeIndex).PlayOpenNewThemeAnimation();
        }
    }
}
