/*
 * Base for perk panels: subclasses show a panel from PerkData with a click callback and handle
 * clicks, while this base hides the GameObject and moves it under another parent.
 */
namespace BoardKings.GUI.LevelUp
{
    using System;
    using BoardKings.LevelUp.Communication;
    using UnityEngine;
    using UnityEngine.UI;
    using BoardKings.Utils;

    public abstract class BasePerkPanelController : MonoBehaviour
    {
        #region Public Methods

        public void Hide()
        {
            gameObject.SafeSetActive(false);
        }

        public abstract void ShowWithParameters(PerkData perkData, Action<PerkData> onPerkClicked);

        /// <summary>
        /// Reparents only when the parent differs; assigning transform.parent keeps the object's
        /// world position.
        /// </summary>
        public void MoveTo(Transform parentTransform)
        {
            if (parentTransform != gameObject.transform.parent)
            {
                gameObject.transform.parent = parentTransform;
            }
        }

        public abstract void PerkClicked();
        #endregion
    }
}
