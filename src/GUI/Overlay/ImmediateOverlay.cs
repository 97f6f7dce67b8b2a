namespace BoardKings.GUI.Overlay
{
    using System;
    using MideRel.Extensions;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// This overlay shows and hides at once, with no fade.
    /// </summary>
    public class ImmediateOverlay : BasicOverlay, IPointerClickHandler, IOverlay
    {
        /// <summary>
        /// Fires when the user clicks on the overlay.
        /// </summary>
        public override event Action Clicked;

        /// <summary>
        /// <see cref="Show"/>
        /// </summary>
        public override void Show()
        {
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// <see cref="Hide"/>
        /// </summary>
        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // SafeInvoke is used because the event may have no subscribers.
            Clicked.SafeInvoke();
        }
    }
}
