/*
 * Lets an extra touch area act as part of the shop's scroll list. Drag events are passed to both
 * the plain ScrollRect and the SnappingScrollRect, so the list moves and also snaps.
 * Potential-drag and scroll-wheel events go only to the ScrollRect. A tap without a drag moves the
 * focus to the next element.
 */
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    public class ShopNextRowTouchZone : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler, IInitializePotentialDragHandler, IScrollHandler
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private SnappingScrollRect _snappingScrollRect;

        public void OnBeginDrag(PointerEventData eventData)
        {
            _scrollRect.OnBeginDrag(eventData);
            _snappingScrollRect.OnBeginDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _scrollRect.OnEndDrag(eventData);
            _snappingScrollRect.OnEndDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _scrollRect.OnDrag(eventData);
            _snappingScrollRect.OnDrag(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click focuses the next element instead of being passed on to the scroll views.
            _snappingScrollRect.FocusNextElement();
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            _scrollRect.OnInitializePotentialDrag(eventData);

        }

        public void OnScroll(PointerEventData eventData)
        {
            _scrollRect.OnScroll(eventData);
        }
    }
}
