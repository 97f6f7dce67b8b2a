/*
 * Shows at most one of three overlays at a time (opaque, transparent or invisible) and hands the
 * caller a random token that must be passed back to hide it. Show picks the overlay and its
 * optional loading image and records the type. It subscribes to the overlay's click event and
 * forwards clicks to the caller's callback. Hide checks the token, unsubscribes, hides the overlay
 * and resets the type to None. A second Show while one is active, or a Hide with a stale token,
 * only logs an error.
 */
namespace BoardKings.GUI.Overlay
{
    using System;
    using BoardKings.Logs;
    using MideRel.Extensions;
    using MideRel.Logs;
    using UnityEngine;
    using BoardKings.Utils;
    using BoardKings.Utils.Tokens;

    public class OverlayManager : MonoBehaviour, IOverlayManager
    {
        private const string SHOW_ERROR = "Cannot display multiple overlays at the same time.";
        private const string UNSUPPORTED_TYPE_FORMAT = "Unknown OverlayType: {0}";
        private const string INVALID_TOKEN = "Overlay token mismatch";
        private const string LOGGER_PREFIX = "Overlay";

        [SerializeField]
        private BasicOverlay _transparent;

        [SerializeField]
        private GameObject _transparentLoadingImage;

        [SerializeField]
        private BasicOverlay _opaque;
        
        [SerializeField]
        private GameObject _opaqueLoadingImage;

        [SerializeField]
        private BasicOverlay _invisible;

        [Tooltip("Optional overlay to show at startup, not needed if using a preloader scene")]
        [SerializeField]
        private BasicOverlay _defaultOverlay;

        /// <summary>
        /// Any value other than None blocks a new Show until Hide succeeds.
        /// </summary>
        private OverlayType _activeOverlayType;
        private IOverlay _activeOverlay;
        private GameObject _activeLoadingImage;
        private Action _onClickCallback;
        private string _currentToken;
        private IJellyLogger _logger;

        #region bindings
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        #endregion bindings

        /// <summary>
        /// The default overlay is only switched on here; it is not recorded as active, so Show and
        /// Hide do not track it.
        /// </summary>
        private void Awake()
        {
            if (_defaultOverlay != null)
            {
                _defaultOverlay.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs after injection, when BKLoggingService has been set.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            this._logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public void Show(OverlayType wantedOverlayType, out string hideToken, Action onClick = null, bool showLoadingImage = true)
        {
            if (_activeOverlayType != OverlayType.None)
            {
                _logger.Log(SHOW_ERROR, LogLevelType.Error);
                hideToken = string.Empty;
                return;
            }

            IOverlay pickedOverlay = _invisible;

            switch (wantedOverlayType)
            {
                case OverlayType.Opaque:
                    pickedOverlay = _opaque;
                    // The loading image is remembered so InternalShow can toggle it; Invisible
                    // clears it so no image is touched.
                    _activeLoadingImage = _opaqueLoadingImage;
                    break;
                case OverlayType.Transparent:
                    pickedOverlay = _transparent;
                    _activeLoadingImage = _transparentLoadingImage;
                    break;
                case OverlayType.Invisible:
                    pickedOverlay = _invisible;
                    _activeLoadingImage = null;
                    break;
                default:
                    _logger.Log(UNSUPPORTED_TYPE_FORMAT, LogLevelType.Error, wantedOverlayType);
                    hideToken = string.Empty;
                    return;
            }

            _activeOverlayType = wantedOverlayType;
            _activeOverlay = pickedOverlay;
            _currentToken = TokenUtils.GenerateRandomToken();
            InternalShow(_activeOverlay, onClick, showLoadingImage);

            hideToken = _currentToken;
        }

        public void Hide(string overlayToken)
        {
            // After a successful Hide the token is null, so repeating Hide with the old token
            // fails here.
            if (overlayToken != _currentToken)
            {
                _logger.Log(INVALID_TOKEN, LogLevelType.Error);
                return;
            }

            InternalHide(_activeOverlay);

            _activeOverlayType = OverlayType.None;
            _currentToken = null;
        }

        private void InternalShow(IOverlay overlay, Action onClick, bool showLoadingImage)
        {
            _onClickCallback = onClick;

            // Subscribed on each show and removed in InternalHide, so handlers do not pile up
            // across show and hide cycles.
            overlay.Clicked += OnOverlayClicked;

            if (_activeLoadingImage != null)
            {
                _activeLoadingImage.SafeSetActive(showLoadingImage);
            }

            overlay.Show();
        }

        private void InternalHide(IOverlay overlay)
        {
            // The callback is cleared before the null check, so no stale callback survives even
            // when there is no overlay.
            _onClickCallback = null;

            if (overlay == null)
            {
                return;
            }

            overlay.Clicked -= OnOverlayClicked;
            overlay.Hide();
        }

        private void OnOverlayClicked()
        {
            _onClickCallback.SafeInvoke();
        }
    }
}
