/*
 * Button-facing view whose public handler raises PlayVideoButtonClicked for the mediator.
 * SetAvailabilityText only copies the mediator's formatted string into the status label.
 */
using System;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class RewardVideoAdminPanelView : View
    {
        public event Action PlayVideoButtonClicked;
        
        [SerializeField]
        private Text _availabilityStatusText;

        public void OnPlayVideoButtonClicked()
        {
            PlayVideoButtonClicked.SafeInvoke();
        }

        public void SetAvailabilityText(string text)
        {
            _availabilityStatusText.text = text;
        }
    }
}
