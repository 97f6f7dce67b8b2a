/*
 * Drives a fixed array of buy buttons set up in the inspector. Each button's state is stored in
 * _states and applied through ApplyState, which picks the price or free look and decides whether
 * the button can be clicked. A shared interactable flag overrides every button's state.
 * ToggleInteractibility reapplies the stored states under the new flag.
 */
using System;
using BoardKings.Timing.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Gatcha
{
    /// <summary>
    /// The vending machine's buy buttons: each shows its price, "free", or is disabled.
    /// </summary>
    public class VendingMachineButtonsController : MonoBehaviour
    {
        /// <summary>
        /// One button with its two looks; any part left null is skipped when a state is applied.
        /// </summary>
        [Serializable]
        public class MachineButton
        {
            public Button Button;
            public GameObject PriceRoot;
            public GameObject FreeRoot;
        }

        [SerializeField] private MachineButton[] _buttons = new MachineButton[0];

        private bool _isInteractable = true;
        /// <summary>
        /// Kept parallel to _buttons and rebuilt when the lengths differ, which drops any earlier
        /// states.
        /// </summary>
        private VendingMachineButtonStateType[] _states = new VendingMachineButtonStateType[0];

        public void SetMachineState(VendingMachineButtonStateType state, ITimerRunner timerRunner)
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                SetButtonState(i, state);
            }
        }

        public void SetButtonState(int buttonIndex, VendingMachineButtonStateType state)
        {
            if (_states.Length != _buttons.Length)
            {
                _states = new VendingMachineButtonStateType[_buttons.Length];
            }
            // Out-of-range indexes are ignored, but only after the state array has been sized.
            if (buttonIndex < 0 || buttonIndex >= _buttons.Length)
            {
                return;
            }
            _states[buttonIndex] = state;
            ApplyState(_buttons[buttonIndex], state);
        }

        public void ToggleInteractibility(bool isInteractable)
        {
            _isInteractable = isInteractable;
            for (int i = 0; i < _buttons.Length; i++)
            {
                // Buttons never given a state yet are treated as Normal.
                ApplyState(_buttons[i], i < _states.Length ? _states[i] : VendingMachineButtonStateType.Normal);
            }
        }

        private void ApplyState(MachineButton button, VendingMachineButtonStateType state)
        {
            if (button.PriceRoot != null)
            {
                button.PriceRoot.SetActive(state == VendingMachineButtonStateType.Normal);
            }
            if (button.FreeRoot != null)
            {
                button.FreeRoot.SetActive(state == VendingMachineButtonStateType.Free);
            }
            if (button.Button != null)
            {
                // A Disabled button, or any button while interaction is off, cannot be clicked;
                // Disabled also hides both the price and the free look.
                button.Button.interactable = _isInteractable && state != VendingMachineButtonStateType.Disabled;
            }
        }
    }
}
