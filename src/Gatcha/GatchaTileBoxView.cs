using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Gatcha
{
    /// <summary>
    /// The vending machine box standing on the gatcha tile, with its locked and unlocked looks.
    /// </summary>
    public class GatchaTileBoxView : View
    {
        [SerializeField] private GameObject _boxRoot;
        [SerializeField] private GameObject _lockedLook;
        [SerializeField] private GameObject _unlockedLook;

        public void SetBoxVisible(bool isVisible)
        {
            (_boxRoot != null ? _boxRoot : gameObject).SetActive(isVisible);
        }

        public void SetLocked(bool isLocked)
        {
            if (_lockedLook != null)
            {
                _lockedLook.SetActive(isLocked);
            }
            if (_unlockedLook != null)
            {
                _unlockedLook.SetActive(!isLocked);
            }
        }
    }
}
