/*
 * Generic minigame tap overlay: PutInCanvas stretches it over a parent canvas at the origin with
 * identity rotation and unit scale, and both the click and the pointer-down handlers raise the
 * same OnClick event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MideRel.Extensions;
using System;

namespace BoardKings.MiniGames.UI
{
    public class BasicMiniGameUI : MonoBehaviour, IPointerClickHandler
    {
        public event Action OnClick;
        
        public void PutInCanvas(Canvas parentCanvas)
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.SetParent(parentCanvas.transform, false);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;

            // Zero-to-one anchors with a centered pivot make the overlay fill its parent canvas.
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.localRotation = Quaternion.identity;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick.SafeInvoke();
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            OnClick.SafeInvoke();
        }
    }
}
