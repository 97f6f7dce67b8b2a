/*
 * Re-runs the assigned layout whenever this object is enabled or disabled, so its siblings reflow
 * around it.
 */
using UnityEngine;

namespace BoardKings.GUIUtils
{
    public class DynamicVerticalLayoutElement : MonoBehaviour
    {
        [SerializeField]
        private DynamicVerticalLayout _layout;

        private void OnEnable()
        {
            _layout.PerformLayout();
        }

        private void OnDisable()
        {
            _layout.PerformLayout();
        }
    }
}
