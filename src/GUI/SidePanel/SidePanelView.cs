/*
 * Drives a Unity side panel that swaps between content sections using two containers: the current
 * content sits in the shown container and the content being left sits in the hidden container. Two
 * sections come from the scene. Others are loaded from Resources on first request and then cached
 * in the same object map. Every content change first dispatches ContentWillChange, then hides all
 * cached content, reparents the relevant objects and updates ActiveContent. Only after that does
 * it play an animator state. Screen adjustment shifts the panel, modal and containers by the
 * canvas top padding.
 */
using System.Collections.Generic;
using BoardKings.GUI.SidePanel.Signals;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.SidePanel
{
    public class SidePanelView : View, IScreenUIAdjustable
    {
        /// <summary>
        /// Trigger name set on the invite badge animator by PlayInviteButtonPulseAnimation.
        /// </summary>
        private const string INVITE_BUTTON_PULSE_TRIGGER = "Pulse";
        /// <summary>
        /// Multiplier on the top padding for the shown and hidden containers; with a padding of 40
        /// the background moves 40 up while each container moves 60 down.
        /// </summary>
        private const float UI_ADJUSTMENT_FACTOR = 1.5f;
            
        [SerializeField] private GameObject _hiddenContentContainer;
        [SerializeField] private GameObject _shownContentContainer;

        [SerializeField] private Animator _animator;
        [SerializeField] private Animator _inviteBadgeAnimator;

        [SerializeField] private GameObject _mainMenuContent;
        [SerializeField] private GameObject _newsMenuContent;

        [SerializeField] private GameObject _backgroundObject;
        [SerializeField] private GameObject _modal;

        [SerializeField] private Image _avatarImage;

        /// <summary>
        /// Starts with the two scene sections and None mapped to null, then grows as AttachContent
        /// creates path-mapped content; attach and hide both skip null values.
        /// </summary>
        private Dictionary<SidePanelContentType, GameObject> _contentObjectMap;
        /// <summary>
        /// Resources paths for content created on demand; a type absent from both maps resolves to
        /// null and is attached as nothing.
        /// </summary>
        private Dictionary<SidePanelContentType, string> _contentPathMap;

        public SidePanelContentType ActiveContent { get; private set; }

        public readonly Signal BackPanelClicked = new Signal();
        /// <summary>
        /// Arguments are (from, to), dispatched before any content is hidden or moved; on hide,
        /// "to" is None.
        /// </summary>
        public readonly Signal<SidePanelContentType, SidePanelContentType> ContentWillChange = new Signal<SidePanelContentType, SidePanelContentType>();

        /// <summary>
        /// Hashed once so each Play call uses the integer id instead of the state name.
        /// </summary>
        private static readonly int StateTransitionForward = Animator.StringToHash("Transition Forward");
        private static readonly int StateTransitionBack = Animator.StringToHash("Transition Back");
        private static readonly int StateShow = Animator.StringToHash("ShowSidePanel");
        private static readonly int StateHide = Animator.StringToHash("HideSidePanel");

        public bool ModalActive
        {
            get { return _modal.activeSelf; }
            set { _modal.SetActive(value); }
        }

        /// <summary>
        /// ActiveContent starts as None, so the first show dispatches None as the previous content.
        /// </summary>
        protected override void Awake()
        {
            _backgroundObject.SetActive(true);
            _contentObjectMap = new Dictionary<SidePanelContentType, GameObject>
            {
                { SidePanelContentType.MainMenu, _mainMenuContent },
                { SidePanelContentType.News, _newsMenuContent },
                { SidePanelContentType.None, null }
            };

            _contentPathMap = new Dictionary<SidePanelContentType, string>
            {
                { SidePanelContentType.Leaderboard, "UI/SidePanel/Leaderboard" },
                { SidePanelContentType.Settings, "UI/SidePanel/SettingsContent" },
                { SidePanelContentType.Invite, "UI/SidePanel/InviteFriends" },
                { SidePanelContentType.ManageFriends, "UI/SidePanel/ManageFriends" },
            };

            ActiveContent = SidePanelContentType.None;
        }

        /// <summary>
        /// Offsets are assigned, so repeating this call keeps them fixed, but AdjustPositionY adds
        /// to positions and shifts them again on each call.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            var selfRt = transform as RectTransform;
            selfRt.offsetMax = new Vector2(selfRt.offsetMax.x, canvasScreenManager.TopPadding);

            var modalRt = _modal.transform as RectTransform;
            modalRt.offsetMax = new Vector2(modalRt.offsetMax.x, -canvasScreenManager.TopPadding);

            AdjustPositionY(canvasScreenManager);
        }

        private void AdjustPositionY(ICanvasScreenManager canvasScreenManager)
        {
            var backgroundRt = _backgroundObject.transform as RectTransform;
            backgroundRt.localPosition += Vector3.up * canvasScreenManager.TopPadding;

            var shownRt = _shownContentContainer.transform as RectTransform;
            shownRt.localPosition -= Vector3.up * UI_ADJUSTMENT_FACTOR * canvasScreenManager.TopPadding;

            var hiddenRt = _hiddenContentContainer.transform as RectTransform;
            hiddenRt.localPosition -= Vector3.up * UI_ADJUSTMENT_FACTOR * canvasScreenManager.TopPadding;
        }

        /// <summary>
        /// The content switch happens without a transition animation, after the background and
        /// modal are active and before the show state plays.
        /// </summary>
        public void PlayShowAnimation(Sprite avatarFlatImage, SidePanelContentType initialContentType = SidePanelContentType.MainMenu)
        {
            _avatarImage.sprite = avatarFlatImage;
            _avatarImage.SetNativeSize();
            _backgroundObject.SetActive(true);
            _modal.SetActive(true);
            SetActiveContentImmediate(initialContentType);
            _animator.Play(StateShow);
        }

        /// <summary>
        /// The dispatch runs before ActiveContent is cleared, so listeners receive the content
        /// being left; content objects are not deactivated here, only by the next show or
        /// transition.
        /// </summary>
        public void PlayHideAnimation()
        {
            ContentWillChange.Dispatch(ActiveContent, SidePanelContentType.None);
            _modal.SetActive(false);
            _animator.Play(StateHide);
            ActiveContent = SidePanelContentType.None;
        }

        public void PlayContentTransitionForward(SidePanelContentType fromContent, SidePanelContentType toContent)
        {
            OnTransitionInternal(fromContent, toContent);
            // Plays on animator layer 0; the backward variant differs only in the state it plays.
            _animator.Play(StateTransitionForward, 0);
        }

        public void PlayContentTransitionBackward(SidePanelContentType fromContent, SidePanelContentType toContent)
        {
            OnTransitionInternal(fromContent, toContent);
            _animator.Play(StateTransitionBack, 0);
        }
        
        public void OnBackPanelClick()
        {
            BackPanelClicked.Dispatch();
        }

        public void PlayInviteButtonPulseAnimation()
        {
            _inviteBadgeAnimator.SetTrigger(INVITE_BUTTON_PULSE_TRIGGER);
        }

        /// <summary>
        /// HideAllContent deactivates every cached object and the two attaches reactivate only the
        /// destination and origin. If from equals to, the second attach reparents the same object
        /// into the hidden container.
        /// </summary>
        private void OnTransitionInternal(SidePanelContentType fromContent, SidePanelContentType toContent)
        {
            ContentWillChange.Dispatch(fromContent, toContent);
            HideAllContent();
            AttachContent(toContent, _shownContentContainer);
            AttachContent(fromContent, _hiddenContentContainer);
            ActiveContent = toContent;
        }

        /// <summary>
        /// A type missing from the object map is created once and stored even when creation returns
        /// null, so a failed load is not retried on later calls.
        /// </summary>
        private void AttachContent(SidePanelContentType content, GameObject container)
        {
            if (!_contentObjectMap.ContainsKey(content))
            {
                var newContentForContainer = CreateSidePanelContent(content);
                _contentObjectMap.Add(content, newContentForContainer);
            }

            var contentObject = _contentObjectMap[content];
            if (contentObject != null)
            {
                contentObject.SetActive(true);
                // worldPositionStays is false, so the object keeps its local layout under the new
                // container; zeroing localPosition then puts it at the container's origin.
                contentObject.transform.SetParent(container.transform, false);
                contentObject.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Returns null when the type has no path or the resource fails to load. Otherwise it
        /// returns an instance parented to the hidden container until AttachContent moves it.
        /// </summary>
        private GameObject CreateSidePanelContent(SidePanelContentType content)
        {
            if (!_contentPathMap.ContainsKey(content))
            {
                return null;
            }

            var path = _contentPathMap[content];
            var resource = Resources.Load(path);
            if (resource == null)
            {
                return null;
            }

            var newContent =
                Instantiate(resource, _hiddenContentContainer.transform, false) as GameObject;
            return newContent;
        }

        /// <summary>
        /// Unlike the transition path, nothing is attached to the hidden container here.
        /// </summary>
        private void SetActiveContentImmediate(SidePanelContentType initialContentType)
        {
            ContentWillChange.Dispatch(ActiveContent, initialContentType);
            HideAllContent();
            AttachContent(initialContentType, _shownContentContainer);
            ActiveContent = initialContentType;
        }
        
        private void HideAllContent()
        {
            foreach (var sidePanelFlatContent in _contentObjectMap.Values)
            {
                if (sidePanelFlatContent != null)
                {
                    sidePanelFlatContent.SetActive(false);
                }
            }
        }
    }
}
