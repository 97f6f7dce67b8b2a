/*
 * Unity UI panel for audio volume, notifications, social login, community links, credits, support
 * and graphics quality. It turns UI events into Signals for its mediator and exposes properties
 * that the mediator uses to push state back. Setters for sliders and toggles detach the
 * component's listener while writing, so code-driven updates do not come back as user signals. The
 * quality level is stored only when SetCurrentQualitySetting is called; the raise and lower
 * handlers dispatch the neighbouring level without changing it themselves.
 */
using System.Collections.Generic;
using BoardKings.Services;
using MideRel.Analytics;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Settings
{
    public class SettingsPanelView : View, IScreenUIAdjustable
    {
        [SerializeField]
        private Slider _musicSlider;
        [SerializeField]
        private Slider _SFXSlider;
        [SerializeField]
        private Image _SFXVolumeOnImage;
        [SerializeField]
        private Image _SFXVolumeOffImage;
        [SerializeField]
        private Image _musicVolumeOnImage;
        [SerializeField]
        private Image _musicVolumeOffImage;
        [SerializeField]
        private Text _facebookLoginButtonText;
        [SerializeField]
        private Text _facebookBonusText;
        [SerializeField]
        private Toggle _visitorNotificationsToggle;
        [SerializeField]
        private Toggle _generalNotificationsToggle;
        [SerializeField]
        private GameObject _facebookContainer;
        [SerializeField]
        private GameObject _notificationsContainer;
        [SerializeField]
        private Image _storeIcon;
        /// <summary>
        /// Sprites that SetStoreIcon picks from by platform; _storeIcon is hidden when neither
        /// applies.
        /// </summary>
        [SerializeField]
        private Sprite _googlePlayIcon;
        [SerializeField]
        private Sprite _appStoreIcon;
        [SerializeField]
        private Text _qualityLabel;
        [SerializeField]
        private GameObject _lowerQualityButton;
        [SerializeField]
        private GameObject _higherQualityButton;

        public readonly Signal ToggleMusicClicked = new Signal();
        public readonly Signal ToggleSFXClicked = new Signal();
        public readonly Signal SFXVolumeChanged = new Signal();
        public readonly Signal MusicVolumeChanged = new Signal();
        public readonly Signal AchievementsClicked = new Signal();
        public readonly Signal CreditsClicked = new Signal();
        public readonly Signal SupportClicked = new Signal();
        public readonly Signal HelpClicked = new Signal();
        public readonly Signal FacebookLoginClicked = new Signal();
        public readonly Signal FacebookLogoutClicked = new Signal();
        public readonly Signal ToggleVisitorNotificationsClicked = new Signal();
        public readonly Signal ToggleGeneralNotificationsClicked = new Signal();
        public readonly Signal<CommunityLinkType> CommunityLinkClicked = new Signal<CommunityLinkType>();
        public readonly Signal<QualitySettingType> QualitySettingChanged = new Signal<QualitySettingType>();

        /// <summary>
        /// Display names for the quality levels; the entry count also sets the highest level the
        /// raise button allows.
        /// </summary>
        private readonly Dictionary<QualitySettingType, string> _qualityNamingDictionary = new Dictionary<QualitySettingType, string>
        {
            {QualitySettingType.Fast, "LOW"},
            {QualitySettingType.Good, "NORMAL"},
            {QualitySettingType.Fantastic, "GLORIOUS"}
        };
        /// <summary>
        /// Labels swapped by the IsFacebookLoggedIn setter.
        /// </summary>
        private const string FACEBOOK_LOGIN = "LOGIN";
        private const string FACEBOOK_LOGOUT = "LOGOUT";
        private const string FACEBOOK_CONNECTED_MESSAGE = "FACEBOOK CONNECTED";
        private const string FACEBOOK_NOT_CONNECTED_MESSAGE = "CONNECT TO EARN 30 ROLLS";
        /// <summary>
        /// Last level passed to SetCurrentQualitySetting; the base for the +1 and -1 steps.
        /// </summary>
        private QualitySettingType _qualityLevel;
        /// <summary>
        /// Cached login state; decides which signal OnFacebookClick sends.
        /// </summary>
        private bool _facebookConnected;

        protected override void Awake()
        {
            // Slider and toggle handlers are attached in code, and the property setters below
            // re-attach these same handlers after each programmatic write.
            _musicSlider.onValueChanged.AddListener(OnMusicVolumeSliderMoved);
            _SFXSlider.onValueChanged.AddListener(OnSFXVolumeSliderMoved);
            _generalNotificationsToggle.onValueChanged.AddListener(OnGeneralNotificationsToggle);
            _visitorNotificationsToggle.onValueChanged.AddListener(OnVisitorNotificationsToggle);
            SetStoreIcon();
        }

        private void SetStoreIcon()
        {
            Sprite selectedIcon = null;
            // Only iOS and Android have a store sprite. On any other platform, or with an
            // unassigned sprite, selectedIcon stays null and the icon is hidden.
            switch (TargetPlatformHelper.CurrentDeploymentPlatform)
            {
                case TargetPlatformType.iOS:
                    selectedIcon = _appStoreIcon;
                    break;
                case TargetPlatformType.Android:
                    selectedIcon = _googlePlayIcon;
                    break;
            }
            if (selectedIcon != null)
            {
                _storeIcon.sprite = selectedIcon;
            }
            else
            {
                _storeIcon.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            // Clears every listener on the twelve parameterless signals when the view is
            // destroyed. The two typed signals are not in this list and rely on listeners removing
            // themselves, as the mediator's OnRemove does.
            Signal[] allSignals =
            {
                ToggleMusicClicked,
                ToggleSFXClicked,
                SFXVolumeChanged,
                MusicVolumeChanged,
                AchievementsClicked,
                CreditsClicked,
                SupportClicked,
                HelpClicked,
                ToggleVisitorNotificationsClicked,
                ToggleGeneralNotificationsClicked,
                FacebookLoginClicked,
                FacebookLogoutClicked
            };
            foreach (var signal in allSignals)
            {
                signal.RemoveAllListeners();
            }
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // The view must sit on a RectTransform; otherwise the cast yields null and the next
            // line throws. The top offset becomes TopPadding and the right offset is kept.
            var rTransform = transform as RectTransform;
            rTransform.offsetMax = new Vector2(rTransform.offsetMax.x, canvasScreenManager.TopPadding);
        }

        public void SetCurrentQualitySetting(QualitySettingType qualitySettingType)
        {
            // A level missing from the dictionary throws KeyNotFoundException here.
            _qualityLabel.text   = _qualityNamingDictionary[qualitySettingType];
            // With three entries the top index is 2, so the raise button shows only for levels
            // whose numeric value is below 2, and the lower button hides only at Fast.
            var maxQualitySetting = _qualityNamingDictionary.Count;
            maxQualitySetting--;
            _lowerQualityButton.SetActive(qualitySettingType != QualitySettingType.Fast);
            _higherQualityButton.SetActive((int)qualitySettingType < maxQualitySetting);
            _qualityLevel = qualitySettingType;
        }

        #region ui events

        public void OnToggleMusicClick()
        {
            ToggleMusicClicked.Dispatch();
        }

        public void OnToggleSFXClick()
        {
            ToggleSFXClicked.Dispatch();
        }

        public void OnSFXVolumeSliderMoved(float value)
        {
            // Writing through the setter re-clamps the value with its listeners detached, so this
            // does not recurse; the mediator then reads SFXVolume back.
            SFXVolume = value;
            SFXVolumeChanged.Dispatch();
        }

        public void OnMusicVolumeSliderMoved(float value)
        {
            MusicVolume = value;
            MusicVolumeChanged.Dispatch();
        }

        public void OnStoreClicked()
        {
            // The store-icon button raises the achievements signal.
            AchievementsClicked.Dispatch();
        }

        public void OnCreditsClick()
        {
            CreditsClicked.Dispatch();
        }

        public void OnSupportClick()
        {
            SupportClicked.Dispatch();
        }

        public void OnHelpClick()
        {
            HelpClicked.Dispatch();
        }

        public void OnIncreaseQualityLevel()
        {
            // Enum arithmetic gives the next numeric level; _qualityLevel stays unchanged until
            // the mediator calls SetCurrentQualitySetting with the applied value.
            var newQualityType = _qualityLevel + 1;
            QualitySettingChanged.Dispatch(newQualityType);
        }

        public void OnDecreaseQualityLevel()
        {
            var newQualityType = _qualityLevel - 1;
            QualitySettingChanged.Dispatch(newQualityType);
        }

        public bool IsVisitorNotificationsEnabled
        {
            get { return _visitorNotificationsToggle.isOn; }

            set
            {
                // Setting isOn raises onValueChanged when the value changes, so the handler is
                // detached around the write to keep code-driven updates from dispatching
                // ToggleVisitorNotificationsClicked.
                _visitorNotificationsToggle.onValueChanged.RemoveListener(OnVisitorNotificationsToggle);
                _visitorNotificationsToggle.isOn = value;
                _visitorNotificationsToggle.onValueChanged.AddListener(OnVisitorNotificationsToggle);
            }
        }

        public bool IsGeneralNotificationsEnabled
        {
            get { return _generalNotificationsToggle.isOn; }

            set
            {
                // Uses the same detach, write and reattach pattern as the visitor toggle.
                _generalNotificationsToggle.onValueChanged.RemoveListener(OnGeneralNotificationsToggle);
                _generalNotificationsToggle.isOn = value;
                _generalNotificationsToggle.onValueChanged.AddListener(OnGeneralNotificationsToggle);
            }
        }

        public void OnVisitorNotificationsToggle(bool value)
        {
            // The bool is ignored; the mediator reads the state back through
            // IsVisitorNotificationsEnabled.
            ToggleVisitorNotificationsClicked.Dispatch();
        }

        public void OnGeneralNotificationsToggle(bool value)
        {
            ToggleGeneralNotificationsClicked.Dispatch();
        }

        public void OnFacebookClick()
        {
            // Chooses by the cached flag set through IsFacebookLoggedIn, not by querying a login
            // service.
            Signal signal = IsFacebookLoggedIn ? FacebookLogoutClicked : FacebookLoginClicked;
            signal.Dispatch();
        }

        public void OnFacebookCommunityClick()
        {
            ProcessCommunityClick(CommunityLinkType.Facebook);
        }

        public void OnInstagramCommunityClick()
        {
            ProcessCommunityClick(CommunityLinkType.Instagram);
        }

        public void OnTwitterCommunityClick()
        {
            ProcessCommunityClick(CommunityLinkType.Twitter);
        }

        private void ProcessCommunityClick(CommunityLinkType communityLink)
        {
            CommunityLinkClicked.Dispatch(communityLink);
        }
        #endregion

        public float SFXVolume
        {
            get { return _SFXSlider.value; }

            set
            {
                // RemoveAllListeners drops only listeners added from code, including any added by
                // other classes, and only OnSFXVolumeSliderMoved is re-added; listeners assigned
                // in the Inspector still fire. Clamp01 keeps the value in 0..1, so 1.3 becomes 1
                // and -0.2 becomes 0.
                _SFXSlider.onValueChanged.RemoveAllListeners();
                _SFXSlider.value = Mathf.Clamp01(value);
                _SFXSlider.onValueChanged.AddListener(OnSFXVolumeSliderMoved);
            }
        }

        public float MusicVolume
        {
            get { return _musicSlider.value; }

            set
            {
                // Works like SFXVolume: runtime listeners are swapped out around the clamped
                // write.
                _musicSlider.onValueChanged.RemoveAllListeners();
                _musicSlider.value = Mathf.Clamp01(value);
                _musicSlider.onValueChanged.AddListener(OnMusicVolumeSliderMoved);
            }
        }

        public bool IsSFXMuted
        {
            // The muted state is read back from the off icon, so it is whatever the setter last
            // wrote.
            get { return _SFXVolumeOffImage.enabled; }

            set
            {
                _SFXVolumeOnImage.enabled = !value;
                _SFXVolumeOffImage.enabled = value;
            }
        }

        public bool IsMusicMuted
        {
            get { return _musicVolumeOffImage.enabled; }

            set
            {
                _musicVolumeOnImage.enabled = !value;
                _musicVolumeOffImage.enabled = value;
            }
        }

        public bool IsFacebookLoggedIn
        {
            get { return _facebookConnected; }

            set
            {
                _facebookConnected = value;
                // Both labels swap together: when connected the button reads logout, and when
                // disconnected it reads login and shows the bonus message.
                if (_facebookConnected)
                {
                    _facebookBonusText.text = FACEBOOK_CONNECTED_MESSAGE;
                    _facebookLoginButtonText.text = FACEBOOK_LOGOUT;
                }
                else
                {
                    _facebookBonusText.text = FACEBOOK_NOT_CONNECTED_MESSAGE;
                    _facebookLoginButtonText.text = FACEBOOK_LOGIN;
                }
            }
        }
    }
}
