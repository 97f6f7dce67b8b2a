/*
 * Forwards button clicks as OnToggledTimeSpeed and displays the multiplier it is given, so 0.25 is
 * shown as "x0.25".
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Assertions;

namespace BoardKings.GUI.AdminPanel
{
    public class TimeSpeedPanelView : View
    {
        public readonly Signal OnToggledTimeSpeed = new Signal();

        [SerializeField]
        private UnityEngine.UI.Text _text;

        public void OnClick()
        {
            OnToggledTimeSpeed.Dispatch();
        }

        protected override void OnDestroy()
        {
            // Drops every listener, including the mediator's lambda, which the mediator itself
            // never removes.
            OnToggledTimeSpeed.RemoveAllListeners();
        }

        public void SetTimeScale(float timescale)
        {
            _text.text = "x" + timescale;
        }
    }
}
