namespace BoardKings.GUI.Overlay
{
    using UnityEngine;

    /// <summary>
    /// Base class for overlays.
    /// </summary>
    public abstract class BasicOverlay : MonoBehaviour, IOverlay
    {
        /// <summary>
        /// Fires when the user clicks on the overlay.
        /// </summary>
        public abstract event System.Action Clicked;

        /// <summary>
        /// Shows the overlay.
        /// </summary>
        public abstract void Show();

        /// <summary>
        /// Hides the overlay.
        /// </summary>
        public abstract void Hide();
    }
}
