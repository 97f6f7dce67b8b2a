/*
 * Bottom bar view with inventory, landmarks and missions buttons, whose taps go out as
 * OnButtonPressedSignal, and a tweener that animates showing and hiding and returns promises.
 * SetUpView marks one button as selected, with its background on, a larger icon and no
 * interaction, and the other two as normal. A flag stored by DisableEnableNonInventoryButtons
 * keeps the landmarks and missions buttons non-interactable across later SetUpView and Show calls.
 */
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.BottomPanel
{
    public class BottomPanelView : strange.extensions.mediation.impl.View, IScreenUIAdjustable
    {
        /// <summary>
        /// A selected button's icon is drawn at 1.2 times its normal size.
        /// </summary>
        private const float SELECTED_ICON_SCALE = 1.20f;
        private const float DEFAULT_ICON_SCALE  = 1f;

        [SerializeField] private PanelSimpleShowHideTweener _panelStateTweener;
        
        [SerializeField] private Button     _inventoryButton;
        [SerializeField] private GameObject _inventoryButtonBackground;
        [SerializeField] private GameObject _inventoryIcon;
        [SerializeField] private Image      _inventoryAvatarIcon;
        
        [SerializeField] private Button     _landmarksButton;
        [SerializeField] private GameObject _landmarksButtonBackground;
        [SerializeField] private GameObject _landmarksIcon;
        [SerializeField] private GameObject _landmarksDisabledIcon;
        [SerializeField] private GameObject _landmarksDisabledOverlay;
        [SerializeField] private Text       _landmarksText;
        [SerializeField] private Color      _landmarksTextEnableColor;
        [SerializeField] private Color      _landmarksTextDisabledColor;
        
        [SerializeField] private Button     _missionButton;
        [SerializeField] private GameObject _missionButtonBackground;
        [SerializeField] private GameObject _missionIcon;
        [SerializeField] private GameObject _missionDisabledOverlay;
        [SerializeField] private GameObject _panelBackground;

        /// <summary>
        /// Objects rescaled by AdjustUIToScreenSize.
        /// </summary>
        [SerializeField] private GameObject[] _scaleables;

        public readonly Signal<BottomPanelViewType> OnButtonPressedSignal = new Signal<BottomPanelViewType>();

        /// <summary>
        /// Set while the non-inventory buttons are disabled. Show and the landmarks and mission
        /// setters check it, so a later change of selection keeps those buttons inactive.
        /// </summary>
        private bool _disableNonInventoryButtons;
        
        public IPromise Show(BottomPanelViewType viewType, bool landmarksDisabled, bool withBackground = true)
        {
            gameObject.SafeSetActive(true);
            _panelBackground.SafeSetActive(withBackground);
            // SetUpView runs first so that SetLandmarksButtonDisabled can then override the
            // landmarks visuals. That override is skipped while the disable flag is set, because
            // the overlay already covers the button.
            SetUpView(viewType);

            if (landmarksDisabled && !_disableNonInventoryButtons)
            {
                SetLandmarksButtonDisabled();
            }

            return AnimatedShowHidePanel(true);
        }

        public IPromise Hide()
        {
            _panelBackground.SafeSetActive(false);
            // After the animation settles, whether resolved or rejected, the panel snaps to its
            // shown position and is deactivated.
            return AnimatedShowHidePanel(false).Finally(() =>
            {
                _panelBackground.SafeSetActive(false);
                SnapToShowHidePosition(true);
                gameObject.SafeSetActive(false);
            });
        }

        public void SetBackground(bool enabled)
        {
            _panelBackground.SafeSetActive(enabled);
        }

        public void SetInventoryIcon(Sprite flatAvatar)
        {
            _inventoryAvatarIcon.sprite = flatAvatar;
        }

        /// <summary>
        /// Example: Landmarks leaves inventory and missions normal and makes landmarks selected,
        /// with its background on, a 1.2 icon and no interaction. Types other than these three
        /// leave every button as it is.
        /// </summary>
        public void SetUpView(BottomPanelViewType viewType)
        {
            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    SetInventoryButtonActive(false);
                    SetLandmarksButtonActive(true);
                    SetMissionButtonActive(true);
                    break;
                case BottomPanelViewType.Landmarks:
                    SetInventoryButtonActive(true);
                    SetLandmarksButtonActive(false);
                    SetMissionButtonActive(true);
                    break;
                case BottomPanelViewType.Missions:
                    SetInventoryButtonActive(true);
                    SetLandmarksButtonActive(true);
                    SetMissionButtonActive(false);
                    break;
                    
            }
        }

        public void OnLandmarksButtonPressed()
        {
            // The button callbacks each forward a tap to the mediator as a view type.
            OnButtonPressedSignal.Dispatch(BottomPanelViewType.Landmarks);
        }

        public void OnInventoryButtonPressed()
        {
            OnButtonPressedSignal.Dispatch(BottomPanelViewType.Inventory);
        }

        public void OnMissionButtonPressed()
        {
            OnButtonPressedSignal.Dispatch(BottomPanelViewType.Missions);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            if(_scaleables == null || _scaleables.Length == 0)
            {
                return;
            }

            // Example: a GoldenAspectRatio of 1.25 gives 0.8 on x and y; z stays 1.
            float scaleRatio = 1f / canvasScreenManager.GoldenAspectRatio;
            Vector3 scaleVect = new Vector3(scaleRatio, scaleRatio, 1f);
            for (int i = 0; i < _scaleables.Length; i++)
            {
                _scaleables[i].transform.localScale = scaleVect;
            }
        }

        /// <summary>
        /// The inventory button is never touched, and the stored flag carries the state into later
        /// SetUpView calls.
        /// </summary>
        public void DisableEnableNonInventoryButtons(bool enabled)
        {
            _disableNonInventoryButtons = !enabled;
            
            _missionButton.interactable = enabled;
            _landmarksButton.interactable = enabled;
            
            _missionDisabledOverlay.gameObject.SafeSetActive(!enabled);
            _landmarksDisabledOverlay.gameObject.SafeSetActive(!enabled);
        }

        /// <summary>
        /// enabled false means selected: background on, the button not clickable, and the icon
        /// enlarged.
        /// </summary>
        private void SetInventoryButtonActive(bool enabled)
        {
            _inventoryButtonBackground.SafeSetActive(!enabled);
            _inventoryButton.interactable = enabled;
            _inventoryIcon.transform.localScale = GetIconScaleForState(enabled);
        }

        private void SetMissionButtonActive(bool enabled)
        {
            _missionButtonBackground.SafeSetActive(!enabled);
            _missionButton.interactable = enabled && !_disableNonInventoryButtons;
            _missionIcon.transform.localScale = GetIconScaleForState(enabled);
        }

        /// <summary>
        /// Uniform scale of 1 when enabled and 1.2 when selected.
        /// </summary>
        private Vector3 GetIconScaleForState(bool enabled)
        {
            return new Vector3(enabled ? DEFAULT_ICON_SCALE : SELECTED_ICON_SCALE, enabled ? DEFAULT_ICON_SCALE : SELECTED_ICON_SCALE, enabled ? DEFAULT_ICON_SCALE : SELECTED_ICON_SCALE);
        }

        /// <summary>
        /// Also restores the normal icon and text colour, undoing SetLandmarksButtonDisabled.
        /// </summary>
        private void SetLandmarksButtonActive(bool enabled)
        {
            _landmarksButtonBackground.SafeSetActive(!enabled);
            _landmarksButton.interactable = enabled && !_disableNonInventoryButtons;
            _landmarksIcon.SafeSetActive(true);
            _landmarksDisabledIcon.SafeSetActive(false);
            _landmarksText.color = _landmarksTextEnableColor;
            _landmarksIcon.transform.localScale = GetIconScaleForState(enabled);
        }

        /// <summary>
        /// Hides the selection background and swaps in the disabled icon and text colour; the icon
        /// scale is left as it was.
        /// </summary>
        private void SetLandmarksButtonDisabled()
        {
            _landmarksButtonBackground.SafeSetActive(false);
            _landmarksButton.interactable = false;
            _landmarksIcon.SafeSetActive(false);
            _landmarksDisabledIcon.SafeSetActive(true);
            _landmarksText.color = _landmarksTextDisabledColor;
        }

        private IPromise AnimatedShowHidePanel(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }
    }
}
