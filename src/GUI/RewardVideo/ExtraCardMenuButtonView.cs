/*
 * When disabled, the button is drawn at half alpha and its CanvasGroup stops blocking raycasts, so
 * it no longer takes clicks. Enabling restores full alpha and raycast blocking.
 */
using MideRel;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using BoardKings.GUI.Base;

namespace BoardKings.GUI.RewardVideo
{
    public class ExtraCardMenuButtonView : BaseBadgeView
    {
        private const float DISABLED_ALPHA = 0.5f;
        private const float ENABLED_ALPHA = 1.0f;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        public void SetEnabled(bool value)
        {
            float alpha = value ? ENABLED_ALPHA : DISABLED_ALPHA;
            bool raycasts = value;

            _canvasGroup.alpha = alpha;
            _canvasGroup.blocksRaycasts = raycasts;
        }
    }
}
