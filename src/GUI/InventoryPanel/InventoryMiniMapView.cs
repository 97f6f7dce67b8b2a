/*
 * Model-availability element that adds an owned/required progress label. ApplyLoadingTheme stores
 * the counts and the unlocked flag, then UpdateLoading applies the availability state and shows
 * the progress node only while the element is not available.
 */
namespace BoardKings.GUI.InventoryPanel
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class InventoryMiniMapView : InventoryModelAvailabilityElement
    {
        private const string LOADING_FORMAT = "{0}/{1}";

        [SerializeField]
        private Transform _loadingNode;
        [SerializeField]
        private Text _loadingText;

        private int _ownedItems;
        private int _amountRequiredToUnlock;
        private bool _isUnlocked;

        public void ApplyLoadingTheme(int ownedItems, int amountRequiredToUnlock, bool isUnlocked)
        {
            _isUnlocked = isUnlocked;
            _ownedItems = ownedItems;
            _amountRequiredToUnlock = amountRequiredToUnlock;

            // A false unlocked flag is overridden once enough items are owned: 5 owned of 5
            // required unlocks, while 4 of 5 stays locked.
            if (!_isUnlocked)
            {
                _isUnlocked = _ownedItems >= _amountRequiredToUnlock;
            }

            UpdateLoading();
        }

        private void UpdateLoading()
        {
            ApplyAvailabilityState(_isUnlocked);

            // The label reads owned/required, for example 3/10.
            _loadingText.text = String.Format(LOADING_FORMAT, _ownedItems, _amountRequiredToUnlock);
            _loadingNode.gameObject.SetActive(!IsAvailable);
        }
    }//class InventoryMiniMapView
}//namespace BoardKings.GUI.InventoryPanel
