/*
 * A shop row whose height grows by its divider's height while the divider is shown; ShopProxy
 * reads its type and first-row flag to group and order rows.
 */
using UnityEngine;
using BoardKings.Utils;

namespace BoardKings.GUI.Shop
{
    public class ShopSectionElement : MonoBehaviour
    {
        [SerializeField] private ShopSectionType Type;
        [SerializeField] private bool IsFirstForType;
        [SerializeField] private RectTransform _divRectTransform;

        /// <summary>
        /// Row height from the first SetDivVisibility call, used as the base so that repeated calls
        /// don't add up.
        /// </summary>
        private float? _originalSectionHeight;

        public ShopSectionType SectionType
        {
            get { return Type; }
        }
        public bool IsFirstForSectionType
        {
            get { return IsFirstForType; }
        }

        public void SetDivVisibility(bool isVisible)
        {
            var selfTransform = transform as RectTransform;
            if (!_originalSectionHeight.HasValue)
            {
                _originalSectionHeight = selfTransform.sizeDelta.y;
            }
            // For example, a base of 200 and a divider of 20 give 220 when visible and 200 when
            // hidden.
            var divWant = _divRectTransform.sizeDelta.y * (isVisible ? 1 : 0);
            var newSize = _originalSectionHeight.Value + divWant;
            selfTransform.sizeDelta = new Vector2(selfTransform.sizeDelta.x, newSize);
            _divRectTransform.gameObject.SafeSetActive(isVisible);
        }
    }
}
