/*
 * Admin view for forcing dice values. Each toggle group's active toggle has its child Text parsed
 * as a byte, and a group with no active toggle gives 1. Both values are dispatched on
 * SetResultSignal.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Linq;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel {
    public class DicePanelView : View {
        [SerializeField] ToggleGroup _dieOneInput;
        [SerializeField] ToggleGroup _dieTwoInput;

        /// <summary>
        /// The signal is created in the constructor, so it already exists when the mediator's
        /// OnRegister adds its listener.
        /// </summary>
        public DicePanelView() {
            SetResultSignal = new Signal<byte, byte>();
        }

        public Signal<byte, byte> SetResultSignal { get; private set; }

        public void SetResult() {
            byte dieOne = 1;
            byte dieTwo = 1;
            var dieOneToggle = _dieOneInput.ActiveToggles().FirstOrDefault();
            if (dieOneToggle != null)
            {
                // byte.Parse throws when the label is not a whole number from 0 to 255.
                dieOne = byte.Parse(dieOneToggle.GetComponentInChildren<Text>().text);
            }

            var dieTwoToggle = _dieTwoInput.ActiveToggles().FirstOrDefault();
            if (dieTwoToggle != null)
            {
                dieTwo = byte.Parse(dieTwoToggle.GetComponentInChildren<Text>().text);
            }
            SetResultSignal.Dispatch(dieTwo, dieOne);
        }

        bool IsValidDieResult(byte dieResult) {
            return dieResult >= 1 && dieResult < 7;
        }

    }
}
