/*
 * Panel view for the landmark bar. Open and Close, the panel entry points, only dispatch request
 * signals with a typed context. OpenBar and CloseBar do the actual showing and hiding through the
 * bar animator. Button presses are likewise turned into signals. The list, the place and displace
 * modes and scrolling are passed on to the scroll content controller.
 */
using System;
using System.Collections.Generic;
using BoardKings.Landmarks.Data;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;
using UIPanel = BoardKings.Utils.GUI.IUIPanel;

namespace BoardKings.Landmarks.UI
{
    /// <summary>
    /// The landmark bar: the scrolling list of landmark cards, the capacity label and the close, revert and help
    /// buttons. It slides open and closed with its animator.
    /// </summary>
    public class LandmarkBarView : View, IScreenUIAdjustable, UIPanel
    {
        /// <summary>
        /// Animator parameter ids are hashed once, instead of the names being looked up on every
        /// call.
        /// </summary>
        private static readonly int IsOpenHash = Animator.StringToHash("IsOpen");
        private static readonly int ImmediateHash = Animator.StringToHash("Immediate");
        private static readonly int ShakeHash = Animator.StringToHash("Shake");

        [SerializeField] private Animator _barAnimator;
        [SerializeField] private Animator _capacityAnimator;
        /// <summary>
        /// Seconds CloseBar waits before deactivating. It is not read from the animator, so it must
        /// be kept in step with the length of the close clip.
        /// </summary>
        [SerializeField] private float _closeDuration = 0.3f;
        [SerializeField] private LandmarksScrollContentController _scrollContent;
        [SerializeField] private Text _capacityLabel;
        [SerializeField] private Button _revertButton;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private GameObject _buildingHighlight;
        [SerializeField] private GameObject _warningContainer;

        public readonly Signal<LandmarkBarTriggerData> OnOpenRequestedSignal = new Signal<LandmarkBarTriggerData>();
        public readonly Signal<bool> OnCloseRequestedSignal = new Signal<bool>();
        public readonly Signal OnCloseClickedSignal = new Signal();
        public readonly Signal OnRevertClickedSignal = new Signal();
        public readonly Signal OnHelpClickedSignal = new Signal();

        public void Open(object context)
        {
            // A context that is null or not a LandmarkBarTriggerData becomes a default trigger.
            OnOpenRequestedSignal.Dispatch(context as LandmarkBarTriggerData ?? new LandmarkBarTriggerData());
        }

        public void Close(object context)
        {
            // Only a boxed true gives true; null or any other type gives false.
            OnCloseRequestedSignal.Dispatch(context is bool && (bool)context);
        }

        public void OpenBar(bool immediate)
        {
            // The object is reactivated here because CloseBar leaves it inactive.
            gameObject.SetActive(true);
            SetBarAnimation(true, immediate);
        }

        /// <summary>
        /// Resolves once the bar is hidden: at once when immediate, else after the close animation.
        /// </summary>
        public IPromise CloseBar(bool immediate)
        {
            var promise = new Promise();
            SetBarAnimation(false, immediate);
            // A coroutine cannot start on an inactive object, so an already hidden bar is handled
            // like an immediate close: deactivated and resolved at once.
            if (immediate || !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
                promise.Resolve();
                return promise;
            }
            StartCoroutine(DeactivateAfterClose(promise));
            return promise;
        }

        public void InitializeList(List<LandmarkListItemModel> landmarks, Action<LandmarkListItemModel> onLandmarkButtonClicked)
        {
            // The scroll content's listeners are cleared before the new click handler and list are
            // passed in.
            _scrollContent.RemoveListeners();
            _scrollContent.Initialize(onLandmarkButtonClicked, landmarks);
        }

        public void UpdateLandmarkCap(int landmarksEquipped, int landmarksCap)
        {
            if (_capacityLabel != null)
            {
                // For example, 3 equipped of 5 shows "3/5".
                _capacityLabel.text = string.Format("{0}/{1}", landmarksEquipped, landmarksCap);
            }
        }

        public void DisableEnableRevertButton(bool isVisible, bool isInteractable)
        {
            if (_revertButton == null)
            {
                return;
            }
            // Visibility and clickability are set independently, so the button can be shown while
            // it cannot be clicked.
            _revertButton.gameObject.SetActive(isVisible);
            _revertButton.interactable = isInteractable;
        }

        public void ScrollToIndex(int index)
        {
            _scrollContent.SnapToIndex(index);
        }

        public void ShakeCapacityLabel()
        {
            if (_capacityAnimator != null)
            {
                _capacityAnimator.SetTrigger(ShakeHash);
            }
        }

        public void SetPlaceMode(bool enable)
        {
            _scrollContent.SetPlaceMode(enable);
        }

        public void SetDisplaceMode(bool enable)
        {
            _scrollContent.SetDisplaceMode(enable);
        }

        public void SetInteractable(bool isInteractable)
        {
            if (_canvasGroup != null)
            {
                _canvasGroup.interactable = isInteractable;
            }
            // Scrolling is switched through the scroll content as well as through the canvas
            // group.
            _scrollContent.SetScrollIntractability(isInteractable);
        }

        public void SetBuildingHighlightedMode(bool isHighlighted)
        {
            if (_buildingHighlight != null)
            {
                _buildingHighlight.SetActive(isHighlighted);
            }
        }

        public void DisableWarningContainer()
        {
            if (_warningContainer != null)
            {
                _warningContainer.SetActive(false);
            }
        }

        public void PressedClose()
        {
            OnCloseClickedSignal.Dispatch();
        }

        public void PressedRevert()
        {
            OnRevertClickedSignal.Dispatch();
        }

        public void PressedHelp()
        {
            OnHelpClickedSignal.Dispatch();
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            var rectTransform = transform as RectTransform;
            if (rectTransform != null)
            {
                // Only the top edge moves: its offset becomes the manager's top padding, while the
                // right edge offset is kept.
                rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, canvasScreenManager.TopPadding);
            }
        }

        private void SetBarAnimation(bool isOpen, bool immediate)
        {
            // Without an animator nothing animates, but CloseBar still deactivates the bar and
            // resolves its promise.
            if (_barAnimator == null)
            {
                return;
            }
            _barAnimator.SetBool(ImmediateHash, immediate);
            _barAnimator.SetBool(IsOpenHash, isOpen);
        }

        private System.Collections.IEnumerator DeactivateAfterClose(Promise promise)
        {
            // The promise resolves only after this wait and the deactivation.
            yield return new WaitForSeconds(_closeDuration);
            gameObject.SetActive(false);
            promise.Resolve();
        }
    }
}
