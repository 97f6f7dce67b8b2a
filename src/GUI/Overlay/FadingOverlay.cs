namespace BoardKings.GUI.Overlay
{
    using System;
    using MideRel.Extensions;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// This overlay fades smoothly away using a CanvasGroup
    /// </summary>
    public class FadingOverlay : BasicOverlay, IPointerClickHandler
    {
        public override event Action Clicked;

        [SerializeField]
        private float _fadeSpeed = 3;

        /// <summary>
        /// A null value means no fade has been asked for yet, so Update does nothing until Show or
        /// Hide has been called.
        /// </summary>
        private float? _targetAlpha;

        private CanvasGroup _cachedCanvasGroup;

        private CanvasGroup CachedCanvasGroup
        {
            get
            {
                if (_cachedCanvasGroup == null)
                {
                    _cachedCanvasGroup = this.GetComponent<CanvasGroup>();
                }

                return _cachedCanvasGroup;
            }
        }

        /// <summary>
        /// We activate the overlay (if it is inactive) and set the target alpha to 1
        /// </summary>
        public override void Show()
        {
            this.gameObject.SetActive(true);
            _targetAlpha = 1;
        }

        /// <summary>
        /// We set the target alpha to 0
        /// </summary>
        public override void Hide()
        {
            _targetAlpha = 0;
        }

        /// <summary>
        /// Handles the tweening part of Show() and Hide()
        /// </summary>
        private void Update()
        {
            if (!_targetAlpha.HasValue)
            {
                return;
            }

            // The step per frame is _fadeSpeed times deltaTime. With a speed of 3, a full fade
            // from 1 to 0 takes about a third of a second.
            CachedCanvasGroup.alpha = Mathf.MoveTowards(CachedCanvasGroup.alpha,
                _targetAlpha.Value, _fadeSpeed * Time.deltaTime);

            // The object is switched off only once alpha reaches exactly 0. Show turns it back on
            // before the fade-in starts.
            if (CachedCanvasGroup.alpha == 0)
            {
                this.gameObject.SetActive(false);
            }
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // The click is forwarded as is. SafeInvoke is used because there may be no
            // subscribers.
            Clicked.SafeInvoke();
        }
    }
}
