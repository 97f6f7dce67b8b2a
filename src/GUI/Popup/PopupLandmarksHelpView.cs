/*
 * Help popup view for landmarks. It supplies four page animator hashes to the base help view and
 * lets the mediator put one building sprite on every serialized image slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksHelpView : BasePopupHelpView
    {
        /// <summary>
        /// Hashed once for the type, listed from Page_1 to Page_4; PageAnimations returns this same
        /// array for every instance.
        /// </summary>
        private static readonly int[] _pageAnimation = new int[]
        {
            Animator.StringToHash("Page_1"),
            Animator.StringToHash("Page_2"),
            Animator.StringToHash("Page_3"),
            Animator.StringToHash("Page_4")
        };
        
        [SerializeField] private Image[] _buildingImages;

        protected override int[] PageAnimations => _pageAnimation;

        public void SetBuildingImage(Sprite sprite)
        {
            foreach (Image image in _buildingImages)
            {
                image.sprite = sprite;
            }
        }
    }
}
