/*
 * Builds a bare UI object named IconToBalanceGO that shows the given sprite and is anchored to the
 * top-right corner of its parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ResourceChangeIndicator
{
    public class ResourceChangeIconToBalance
    {
        private const string ICON_TO_BALANCE_NAME = "IconToBalanceGO";
        private GameObject _iconGameObject;
        public GameObject IconGameObject
        {
            get { return _iconGameObject; }
            
        }

        public ResourceChangeIconToBalance(Sprite sprite)
        {
            _iconGameObject = new GameObject();
            _iconGameObject.name = ICON_TO_BALANCE_NAME;
            var iconImage = _iconGameObject.AddComponent<Image>();
            iconImage.sprite = sprite;

            //set anchor position
            var iconRectTransform = _iconGameObject.transform as RectTransform;
            // Setting both anchors to (1,1) pins the icon to its parent's top-right corner, so its
            // anchoredPosition is measured from that corner.
            iconRectTransform.anchorMin = Vector2.one;
            iconRectTransform.anchorMax = Vector2.one;
        }
    }
}
