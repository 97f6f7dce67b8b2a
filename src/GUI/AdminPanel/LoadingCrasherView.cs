/*
 * Dropdown view that lists the option strings it is given and re-dispatches Unity's value-changed
 * index through the SelectionChanged signal. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class LoadingCrasherView : View
    {
        [SerializeField]
        private Dropdown _mainSelector;

        public readonly strange.extensions.signal.impl.Signal<int> SelectionChanged = new strange.extensions.signal.impl.Signal<int>();
        
        /// <summary>
        /// Replaces every existing option, and the position of each string in the sequence becomes
        /// the index later sent by SelectionChanged.
        /// </summary>
        public void Initalize(IEnumerable<string> selectionOptions)
        {
            var options = new List<Dropdown.OptionData>();
            
            foreach (var option in selectionOptions)
            {
                Dropdown.OptionData data = new Dropdown.OptionData(option);
                options.Add(data);
            }
            
            _mainSelector.options = options;
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            // Subscribed once per component lifetime. The matching RemoveListener in OnDestroy
            // stops the dropdown from calling into a destroyed view.
            _mainSelector.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(int selectedValue)
        {
            SelectionChanged.Dispatch(selectedValue);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _mainSelector.onValueChanged.RemoveListener(OnValueChanged);
        }
    }
}
