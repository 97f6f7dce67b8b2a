/*
 * Base for quest bubbles placed over the board. It keeps the bubble's open, hovering and big
 * states, mirrors them into an Animator, and raises signals for buy clicks, opening and closing. A
 * mediator calls Initialize with the UI canvas, and SyncQuestCanvasPosition then keeps the bubble
 * over its world anchor. EnableQuestView and DisableQuestView set a logical-enabled flag; together
 * with AutoHover and BigModeAvailable, it decides whether hovering and big mode are on. While the
 * bubble is open, hover and big state stay frozen. Reset returns a pooled bubble to a closed
 * default state.
 */
namespace BoardKings.Quests
{
    using BoardKings.GameCamera;
    using BoardKings.GUI.UICanvas;
    using UnityEngine;
    using UnityEngine.UI;
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;

    public abstract class BaseQuestView : View, IBaseQuestView
    {
        #region Inspector
        [SerializeField]
        protected Image _questFill = null;
        [SerializeField]
        protected Image _questStroke;
        [SerializeField]
        protected Image _questPointerFill;
        [SerializeField]
        protected Image _questPointerStroke;
        [SerializeField]
        protected Button _buyButton;
        [SerializeField]
        protected Text _buyButtonText;
        [SerializeField]
        protected Animator _questAnimator;
        #endregion

        #region Members
        /// <summary>
        /// Hashed once, so animator calls do not hash the names on every use.
        /// </summary>
        protected static readonly int AnimationOpenTrigger = Animator.StringToHash("open");
        protected static readonly int AnimationCloseTrigger = Animator.StringToHash("close");
        protected static readonly int AnimationHoveringState = Animator.StringToHash("hovering");
        protected static readonly int AnimationBigQuestState = Animator.StringToHash("bigQuest");
        protected static readonly int AnimationClosedState = Animator.StringToHash("Closed");
        protected static readonly int AnimationOpenedState = Animator.StringToHash("Opened");

        public readonly Signal QuestBuyClickSignal = new Signal();
        public readonly Signal OnQuestViewOpen = new Signal();
        public readonly Signal OnQuestViewClose = new Signal();

        private IMainUICanvas _mainUICanvas;
        private bool _isHovering;
        private bool _autoHover;
        private bool _isQuestBig;
        private bool _bigModeAvailable;
        /// <summary>
        /// Set by EnableQuestView and DisableQuestView; AutoHover and BigModeAvailable only take
        /// effect while this is true.
        /// </summary>
        private bool _isLogicallyEnabled;
        /// <summary>
        /// The bubble's anchor on the board in world space, set through ApplyAttachmentPosition and
        /// cleared by Reset.
        /// </summary>
        private Vector3 _questWorldPosition = Vector3.zero;
        #endregion

        #region Properties 
        /// <summary>
        /// Sibling order sets UI draw order: later siblings draw over earlier ones, so BringToFront
        /// puts this bubble on top and MoveToBack puts it under the rest.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            transform.SetSiblingIndex(index);
        }

        public void BringToFront()
        {
            transform.SetAsLastSibling();
        }

        public void MoveToBack()
        {
            transform.SetAsFirstSibling();
        }

        public virtual Vector3 QuestWorldPosition
        {
            get { return _questWorldPosition; ; }
        }
         
        public virtual bool IsOpen { get; set; }

        public bool AutoHover
        {
            get { return _autoHover; }
            set
            {
                // Returning on an unchanged value skips a redundant hover re-evaluation.
                if (_autoHover == value)
                {
                    return;
                }

                _autoHover = value;
                UpdateAutoHover();
            }
        }

        public bool IsHovering
        {
            get { return _isHovering; }
            // The setter is private, so hover changes go through StartHovering and StopHovering,
            // which ignore calls while the bubble is open. Each real change is pushed to the
            // animator.
            private set
            {
                if (_isHovering == value)
                {
                    return;
                }

                _isHovering = value;
                UpdateAnimationHoveringState();
            }
        }

        public bool BigModeAvailable
        {
            get { return _bigModeAvailable; }
            set
            {
                if (_bigModeAvailable == value)
                {
                    return;
                }

                // Changing availability re-evaluates big mode at once, still subject to the
                // enabled flag and the open state.
                _bigModeAvailable = value;
                UpdateBigQuest();
            }
        }

        public bool IsQuestBig
        {
            get { return _isQuestBig; }
            private set
            {
                if (_isQuestBig == value)
                {
                    return;
                }

                _isQuestBig = value;
                UpdateAnimationBigQuestState();
            }
        }
        #endregion

        #region IQuestViewHandler Interface Methods

        /// <summary>
        /// Must run before positions can be synced; until then SyncQuestCanvasPosition does
        /// nothing.
        /// </summary>
        public void Initialize(IMainUICanvas mainUiCanvas)
        {
            _mainUICanvas = mainUiCanvas;
            SyncQuestCanvasPosition();
        }

        public void EnableQuestView()
        {
            // The flag is set before the updates below, so they see the view as enabled and can
            // turn hover and big mode on.
            _isLogicallyEnabled = true;

            InternalEnableQuestView();

            if (_buyButton != null)
            {
                _buyButton.interactable = true;
            }

            UpdateAutoHover();
            UpdateBigQuest();
        }

        public void DisableQuestView()
        {
            _isLogicallyEnabled = false;

            if (_buyButton != null)
            {
                _buyButton.interactable = false;
            }

            // The subclass hook runs first; the updates then turn hover and big mode off, unless
            // the bubble is open.
            InternalDisableQuestView();
            UpdateAutoHover();
            UpdateBigQuest();
        }

        public void SyncQuestCanvasPosition()
        {
            Camera referenceCamera = RootCamera.MainGameCamera;

            // With no canvas yet (before Initialize) or no main game camera, the position is left
            // unchanged.
            if (_mainUICanvas == null || referenceCamera == null)
            {
                return;
            }

            // Converts the world anchor into a canvas point through the game camera and writes it
            // as the anchored position.
            Vector2 canvasPosition = _mainUICanvas.GetCanvasPosition(referenceCamera, QuestWorldPosition);
            ((RectTransform)transform).anchoredPosition = canvasPosition;
        }
        #endregion

        #region IQuestView Interface Methods

        /// <summary>
        /// Closes instantly rather than animating, so a buy click does not raise OnQuestViewClose.
        /// </summary>
        public virtual void QuestBuyClick()
        {
            FastCloseBubble();
            QuestBuyClickSignal.Dispatch();
        }

        /// <summary>
        /// Acts as a toggle: calling it on an open bubble animates the bubble closed instead.
        /// </summary>
        public virtual void OpenBubble()
        {
            if (IsOpen)
            {
                CloseBubble();
            }
            else
            {
                TriggerOpenAnimation();
                OnQuestViewOpen.Dispatch();
                IsOpen = true;
            }
        }

        /// <summary>
        /// Jumps straight to the end of the closed state, with no close trigger and no
        /// OnQuestViewClose dispatch.
        /// </summary>
        protected void FastCloseBubble()
        {
            if (!IsOpen)
            {
                return;
            }

            ShowClosedState();
            IsOpen = false;
        }

        public virtual void CloseBubble()
        {
            if (!IsOpen)
            {
                return;
            }

            TriggerCloseAnimation();
            OnQuestViewClose.Dispatch();
            IsOpen = false;
        }

        public void StartHovering()
        {
            // While the bubble is open, hover requests are ignored, so hover stays as it was when
            // the bubble opened.
            if (IsOpen)
            {
                return;
            }

            IsHovering = true;
        }

        public void StopHovering()
        {
            if (IsOpen)
            {
                return;
            }

            IsHovering = false;
        }

        public void StartBigQuest()
        {
            // Big mode follows the same rule: it does not change while the bubble is open.
            if (IsOpen)
            {
                return;
            }

            IsQuestBig = true;
        }

        public void StopBigQuest()
        {
            if (IsOpen)
            {
                return;
            }

            IsQuestBig = false;
        }
        #endregion

        #region IFastPoolItem interface methods 

        /// <summary>
        /// Returns a pooled bubble to defaults. The private setters push hover and big to the
        /// animator only when those values actually change.
        /// </summary>
        public void Reset()
        {
            transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            IsOpen = false;
            IsHovering = false;
            IsQuestBig = false;
            _isLogicallyEnabled = false;
            _questWorldPosition = Vector3.zero;
            ShowClosedState();

            // Subclasses clear their own state after the base state has been reset.
            InternalReset();
        }
        #endregion
         
        #region Private and Protected Methods
        /// <summary>
        /// Reapplies the open or closed pose without transitions, then re-evaluates auto hover and
        /// re-sends the hover flag.
        /// </summary>
        protected void ShowCurrentBubbleState()
        {
            if (IsOpen)
            {
                ShowOpenedState();
            }
            else
            {
                ShowClosedState();
            }

            UpdateAutoHover();
            UpdateAnimationHoveringState();
        }

        protected virtual void TriggerOpenAnimation()
        {
            _questAnimator.SetTrigger(AnimationOpenTrigger);
        }

        protected virtual void TriggerCloseAnimation()
        {
            _questAnimator.SetTrigger(AnimationCloseTrigger);
        }

        protected virtual void ShowClosedState()
        {
            // Playing with layer -1 and normalized time 1 starts the named state at its end, so
            // the final pose shows with no transition.
            _questAnimator.Play(AnimationClosedState, -1, 1);
        }

        protected virtual void ShowOpenedState()
        {
            _questAnimator.Play(AnimationOpenedState, -1, 1);
        }

        /// <summary>
        /// Hover is on only while the view is enabled and AutoHover is set; StartHovering and
        /// StopHovering still ignore this while the bubble is open.
        /// </summary>
        private void UpdateAutoHover()
        {
            if (_isLogicallyEnabled && AutoHover)
            {
                StartHovering();
            }
            else
            {
                StopHovering();
            }
        }

        private void UpdateBigQuest()
        {
            if (_isLogicallyEnabled && BigModeAvailable)
            {
                StartBigQuest();
            }
            else
            {
                StopBigQuest();
            }
        }

        protected virtual void UpdateAnimationHoveringState()
        {
            _questAnimator.SetBool(AnimationHoveringState, IsHovering);
        }

        protected virtual void UpdateAnimationBigQuestState()
        {
            _questAnimator.SetBool(AnimationBigQuestState, IsQuestBig);
        }

        protected virtual void InternalDisableQuestView()
        {
        }

        protected virtual void InternalEnableQuestView()
        {
        }

        protected virtual void InternalReset()
        {
        }

        /// <summary>
        /// Only stores the anchor; SyncQuestCanvasPosition must then be called to move the bubble.
        /// </summary>
        protected void ApplyAttachmentPosition(Vector3 worldPosition)
        {
            _questWorldPosition = worldPosition;
        }
        #endregion

        #region Unity's methods
        protected override void OnEnable()
        {
            base.OnEnable();

            // Re-sends the hover and big flags each time the object becomes active, so the
            // animator matches the current state.
            UpdateAnimationHoveringState();
            UpdateAnimationBigQuestState();
        }
        #endregion
    }
}
