/*
 * Base for badge mediators. A subclass supplies the view through BaseBadgeView, and the helpers
 * forward to its show, value and combined clear/set methods.
 */
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Base
{
    public abstract class BaseBadgeMediator : Mediator
    {
        protected abstract BaseBadgeView BaseBadgeView { get; }

        /// <summary>
        /// Runs after injection, so BaseBadgeView must already return a view at that point. Every
        /// badge therefore starts empty and hidden.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            ClearAndHideBadge();
        }
        
        protected void ToggleBadge(bool show)
        {
            BaseBadgeView.ToggleBadgeText(show);
        }

        protected void SetBadgeValue(int badgeVal)
        {
            BaseBadgeView.UpdateBadgeText(badgeVal);
        }

        protected void ClearAndHideBadge()
        {
            BaseBadgeView.ClearAndHideBadgeText();
        }

        protected void SetAndShowBadge(int badgeVal)
        {
            BaseBadgeView.SetAndShowBadgeText(badgeVal);
        }
    }
}
