/*
 * Remembers the dropdown's selected index and, when the set button handler runs, raises
 * SetFacebookLoginFailReason with it. The listener turns the raw index into a fail reason.
 */
using System;
using BoardKings.External.Facebook;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using MideRel.Facebook.DataTypes.SdkCallResults;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class FacebookFailSimulatorPanelView : View
    {
        [SerializeField]
        private Dropdown _dropdown;
        
        /// <summary>
        /// Stays 0 until the dropdown reports a change, so pressing set first sends index 0.
        /// </summary>
        private int _currentFailOptionIndex;
        
        public event Action<int> SetFacebookLoginFailReason;
        
        public void OnDropDownValueChanged()
        {
            _currentFailOptionIndex = _dropdown.value;            
        }
        
        public void OnSetFacebookLoginFailReason()
        {
            SetFacebookLoginFailReason.SafeInvoke(_currentFailOptionIndex);
        }
    }
}
