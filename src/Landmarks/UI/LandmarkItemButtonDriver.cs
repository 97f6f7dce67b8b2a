/*
 * Switches a landmark card between per-state buttons set up in the inspector: for a given state it
 * shows the matching button and hides the rest. The matching button can be clicked only while the
 * card is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Landmarks.UI
{
    /// <summary>
    /// Shows the button of a landmark card that matches the card's state, and makes it clickable
    /// only while the card is enabled.
    /// </summary>
    public class LandmarkItemButtonDriver : MonoBehaviour
    {
        [Serializable]
        public class StateButton
        {
            public LandmarkCardButtonType State;
            public GameObject Root;
            public Button Button;
        }

        [SerializeField] private StateButton[] _stateButtons = new StateButton[0];

        public LandmarkCardButtonType CurrentState { get; private set; }

        public void InitializeState(LandmarkCardButtonType state, bool isEnabled)
        {
            SetButtonState(state, isEnabled);
        }

        /// <summary>
        /// Every entry whose State matches is shown, so duplicate entries are all shown; a state
        /// with no entry hides every button.
        /// </summary>
        public void SetButtonState(LandmarkCardButtonType state, bool isEnabled)
        {
            CurrentState = state;
            foreach (var stateButton in _stateButtons)
            {
                bool isCurrent = stateButton.State == state;
                if (stateButton.Root != null)
                {
                    stateButton.Root.SetActive(isCurrent);
                }
                if (stateButton.Button != null)
                {
                    // Only a shown button can be clickable, and only when isEnabled is true.
                    stateButton.Button.interactable = isCurrent && isEnabled;
                }
            }
        }
    }
}
