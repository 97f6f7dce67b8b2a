/*
 * Stacks the active RectTransform children from the top down and sets its own height to their
 * summed heights. Each child's y is minus the heights of the active children above it. For
 * example, heights 30, 50 (inactive) and 20 give a total of 50 and positions 0 and -30. Every
 * child must be a RectTransform, or the casts throw.
 */
using UnityEngine;

namespace BoardKings.GUIUtils
{
    public class DynamicVerticalLayout : MonoBehaviour
    {
        private RectTransform _rectTransform
        {
            get { return (RectTransform)transform; }
        }

        private void OnEnable()
        {
            PerformLayout();
        }

        [ContextMenu("Perform Layout")]
        public void PerformLayout()
        {
            // Height is set before the children are aligned, but neither step reads the other's
            // result.
            SetHeight(CalculateHeight());
            AlignChildren();
        }
        
        private float CalculateHeight()
        {
            float height = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = (RectTransform)transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    height += child.sizeDelta.y;
                }
            }
            return height;
        }

        private void SetHeight(float height)
        {
            Vector2 sizeDelta = _rectTransform.sizeDelta;
            sizeDelta.y = height;
            _rectTransform.sizeDelta = sizeDelta;
        }

        private void AlignChildren()
        {
            float offset = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (RectTransform)transform.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                Vector2 position = child.anchoredPosition;
                position.y = offset;
                child.anchoredPosition = position;

                // Inactive children are skipped, so they take up no space and leave no gap.
                offset -= child.sizeDelta.y;
            }
        }
    }
}
