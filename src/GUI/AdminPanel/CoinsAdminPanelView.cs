/*
 * Admin form with three inputs for coins, gems and rolls. Set parses each input with NumberUtils
 * and raises SetResourcesEvent, while Sync raises GetResourcesEvent. The mediator writes values
 * back through SetResourcesFields and reports the outcome with BlinkResponseStatus, which tints
 * the background green or red and then back.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using JetBrains.Annotations;
using MideRel.Extensions;
using BoardKings.Utils;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using DG.Tweening;

namespace BoardKings.GUI.AdminPanel {
    public class CoinsAdminPanelView : View {

        #region Fields
        /// <summary>
        /// Tween durations in seconds for fading into the result colour and back out.
        /// </summary>
        const float BLINK_IN_TIME = 0.6f;
        const float BLINK_OUT_TIME = 0.4f;

        [SerializeField] Image _bg;

        [SerializeField]
        private InputField _coinsInput;
        [SerializeField]
        private InputField _gemsInput;
        [SerializeField]
        private InputField _rollsInput;

        #endregion

        #region Events

        [CanBeNull]
        public event System.Action<PlayerResourcesFieldModel> SetResourcesEvent;
        [CanBeNull]
        public event System.Action GetResourcesEvent;
        #endregion

        #region UI Events

        public void OnSetResources()
        {
            var playerResourceValues 
                = PlayerResourcesFieldModel.CreatePlayerResources(
                    NumberUtils.LongOrDefaultValue( _coinsInput.text ),
                    NumberUtils.IntOrDefaultValue( _gemsInput.text ),
                    NumberUtils.IntOrDefaultValue( _rollsInput.text )
                );
            SetResourcesEvent.SafeInvoke(playerResourceValues);
        }

        public void OnSyncResources()
        {
            GetResourcesEvent.SafeInvoke();
        }

        public void SetResourcesFields(PlayerResourcesFieldModel resources)
        {
            // Coins map to Keys. A null nullable prints as an empty string, so an unset value
            // leaves its input blank.
            _coinsInput.text = resources.Keys.ToString();
            _gemsInput.text = resources.Gems.ToString();
            _rollsInput.text = resources.Rolls.ToString();
        }

        public void BlinkResponseStatus(bool didSucceedd)
        {
            // The colour is captured before the tween starts, so the background returns to the
            // colour it had at call time. A call made during a running blink captures the tinted
            // colour instead.
            var originalColor = _bg.color;
            var seq = DOTween.Sequence();
            seq.Append(_bg.DOColor(didSucceedd ? Color.green : Color.red, BLINK_IN_TIME).SetEase(Ease.OutSine))
                .Append(_bg.DOColor(originalColor, BLINK_OUT_TIME).SetEase(Ease.InSine));
        }
        #endregion
    }
}
