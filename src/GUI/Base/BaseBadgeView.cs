/*
 * Badge label whose text shows a count and whose game object is toggled for visibility. The
 * combined methods set the text before toggling.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    public class BaseBadgeView : View
    {
        [SerializeField]
        private Text _badgeText;

        public virtual void ToggleBadgeText(bool show)
        {
            _badgeText.gameObject.SetActive(show);
        }

        public void UpdateBadgeText(int num)
        {
            // Zero writes empty text but does not hide the object; only ToggleBadgeText changes
            // visibility.
            bool hidePill = num == 0;
            _badgeText.text = hidePill ? string.Empty : num.ToString();
        }

        public void ClearAndHideBadgeText()
        {
            UpdateBadgeText(0);
            ToggleBadgeText(false);
        }
        
        public void SetAndShowBadgeText(int num)
        {
            UpdateBadgeText(num);
            ToggleBadgeText(true);
        }
    }
}
