/*
 * Connects the settings panel view to the game's settings model, audio, analytics, social login
 * and graphics-quality services. Once injection is done, Initialize loads the active settings into
 * _settings and pushes them to the view, and OnRegister then wires the view's signals. Audio and
 * general-notification edits change _settings, and each edit is followed by a full SaveAndApply.
 * Visitor notifications are written straight to the model and only flagged, so the server update
 * waits until the side panel closes. A quality baseline taken on each show lets the close handler
 * report a graphics change only when the level differs from the one at opening.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game;
using BoardKings.Game.Configuration;
using BoardKings.Game.Signals;
using BoardKings.GameSettings;
using BoardKings.GameSettings.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SocialGameServices;
using Utils.GUI;

namespace BoardKings.GUI.Settings
{
    public class SettingsPanelMediator : BaseMediator<SettingsPanelView>
    {
        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ShowSettingsSignal ShowSettingsSignal { get; set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; set; }

        [Inject]
        public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }

        [Inject]
        public IGameSettingsModel GameSettingsModel { get; set; }

        [Inject]
        public ISocialGameServicesManager SocialGameServicesManager { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; private set; }

        [Inject]
        public UpdateServerSettingsSignal UpdateServerSettingsSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public CreditsClickedSignal CreditsClickedSignal { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IQualitySettingsService QualitySettingsService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        /// <summary>
        /// Working copy of the audio and general-notification settings; it is replaced by the
        /// model's ActiveSettings on every show and saved whole after each edit.
        /// </summary>
        private GameSettingsData _settings = new GameSettingsData();

        /// <summary>
        /// Set when the visitor-notification toggle changes, then read and cleared in
        /// OnSidePanelWillDisappear, so the server is updated at most once per close.
        /// </summary>
        private bool _remoteNotificationsDirtyFlag = false;

        /// <summary>
        /// Quality level when the panel was last shown; compared on close to decide whether the
        /// graphics-settings analytics event is sent.
        /// </summary>
        private QualitySettingType _startedQualitySetting;

        public SettingsPanelMediator()
        {
        }

        [PostConstruct]
        public void Initialize()
        {
            // PostConstruct runs once injection is done, so the injected model and services can be
            // read to build the initial view state.
            OnShowSettingsSignal();
        }

        private void ShowCredits()
        {
            // The click signal goes out before the credits popup request, which is raised with
            // Critical priority.
            CreditsClickedSignal.Dispatch();
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.Credits, null, PopupPriorityType.Critical));
        }

        public override void OnRegister()
        {
            // The quality row is set from the service at register time; later changes arrive
            // through ChangeQualitySetting.
            MediatedView.SetCurrentQualitySetting(QualitySettingsService.CurrentQualitySetting);
            ShowSettingsSignal.AddListener(OnShowSettingsSignal);
            SidePanelWillDisappearSignal.AddListener(OnSidePanelWillDisappear);
            MediatedView.AchievementsClicked.AddListener(OnAchievementsClicked);
            MediatedView.CommunityLinkClicked.AddListener(OnCommunityLinkClicked);
            MediatedView.CreditsClicked.AddListener(() => ShowCredits());
            // The help URL is read once here, so a configuration change after registration does
            // not reach the help button; the support handler below reads its inputs on each click.
            var helpURL = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>().HelpUrl;
            MediatedView.HelpClicked.AddListener(() => OpenURLUtil.OpenURL(helpURL));
            MediatedView.SupportClicked.AddListener(() => OpenURLUtil.OpenSupportURL(ConfigurationManager, PlayerModel, ResourcesModel));
            // Login clicks pass straight to the connect signal, while logout goes through
            // OnFacebookLogout so analytics is sent first.
            MediatedView.FacebookLoginClicked.AddListener(ConnectToFacebookSignal.Dispatch);
            MediatedView.FacebookLogoutClicked.AddListener(OnFacebookLogout);
            // General notifications only change _settings; the save happens in OnDataChanged,
            // which is added below to the same signal.
            MediatedView.ToggleGeneralNotificationsClicked.AddListener(() => _settings.GeneralNotificationsEnabled = MediatedView.IsGeneralNotificationsEnabled);
            MediatedView.ToggleVisitorNotificationsClicked.AddListener(() =>
            {
                // Visitor notifications bypass _settings and go straight to the model; the flag
                // defers the server update to OnSidePanelWillDisappear.
                GameSettingsModel.VisitorNotificationsEnabled = MediatedView.IsVisitorNotificationsEnabled;
                _remoteNotificationsDirtyFlag = true;
            });
            MediatedView.SFXVolumeChanged.AddListener(() =>
            {
                _settings.SFXVolume = MediatedView.SFXVolume;
                // Chained assignment: the view's mute icon and _settings.IsSFXMuted both become
                // true exactly when the volume is at or below zero, so dragging to 0 shows the
                // muted icon and stores muted.
                _settings.IsSFXMuted = MediatedView.IsSFXMuted = MediatedView.SFXVolume <= 0f;
            });
            MediatedView.MusicVolumeChanged.AddListener(() =>
            {
                _settings.MusicVolume = MediatedView.MusicVolume;
                _settings.IsMusicMuted = MediatedView.IsMusicMuted = MediatedView.MusicVolume <= 0f;
            });
            MediatedView.ToggleMusicClicked.AddListener(() =>
            {
                // Toggling keeps the stored volume so that unmuting restores it. At volume 0.6,
                // muting shows the slider at 0 while _settings keeps 0.6, and unmuting puts the
                // slider back to 0.6. The view's volume setter detaches its slider listener, so
                // this does not raise MusicVolumeChanged again.
                _settings.IsMusicMuted = !_settings.IsMusicMuted;
                MediatedView.IsMusicMuted = _settings.IsMusicMuted;
                MediatedView.MusicVolume = _settings.IsMusicMuted ? 0f : _settings.MusicVolume;
            });
            MediatedView.ToggleSFXClicked.AddListener(() =>
            {
                // Works like the music toggle: the stored SFX volume survives muting and is shown
                // again on unmute.
                _settings.IsSFXMuted = !_settings.IsSFXMuted;
                MediatedView.IsSFXMuted = _settings.IsSFXMuted;
                MediatedView.SFXVolume = _settings.IsSFXMuted ? 0f : _settings.SFXVolume;
            });
            // These listeners are added after the specific handlers above. Since listeners run in
            // the order they were added, OnDataChanged saves _settings only after the handler has
            // updated it.
            var settingsUpdatableSignals = new[]
            {
                MediatedView.MusicVolumeChanged,
                MediatedView.SFXVolumeChanged,
                MediatedView.ToggleGeneralNotificationsClicked,
                MediatedView.ToggleVisitorNotificationsClicked,
                MediatedView.ToggleMusicClicked,
                MediatedView.ToggleSFXClicked
            };
            foreach (var signal in settingsUpdatableSignals)
            {
                signal.AddListener(OnDataChanged);
            }
            // Quality changes do not go through _settings; ChangeQualitySetting applies them to
            // the quality service directly.
            MediatedView.QualitySettingChanged.AddListener(ChangeQualitySetting);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        private void OnDataChanged()
        {
            // The whole working copy is saved on every edit, including each slider movement, and
            // the general-notification state is reported to analytics each time as well.
            GameSettingsModel.SaveAndApply(_settings);
            ReportNotificationSettingsToAnalytics();
        }

        private void OnFacebookLogout()
        {
            // The disconnect is reported before the logout signal. That signal leads back to the
            // preloader with a manual login choice and LogOutFacebook set.
            var analyticsEvent = new BKAnalyticsEventConnectToFacebook(FacebookActionType.Disconnect);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
            var signalData = new LogoutToPreloaderData
            {
                SessionType = BKSessionType.ManualLoginSelection,
                LogOutFacebook = true
            };
            LogoutToPreloaderSignal.Dispatch(signalData);
        }

        private void OnSidePanelWillDisappear()
        {
            // Only a visitor-notification change since the last close sends the server update; the
            // flag is cleared either way.
            if (_remoteNotificationsDirtyFlag)
            {
                UpdateServerSettingsSignal.Dispatch();
            }
            _remoteNotificationsDirtyFlag = false;
            // The baseline is not reset here but recaptured on the next show. For example, Good to
            // Fantastic and back to Good within one opening sends no event.
            if (_startedQualitySetting != QualitySettingsService.CurrentQualitySetting)
            {
                var analyticsEvent = new BKAnalyticsEventGraphicSettingsChanged(QualitySettingsService.CurrentQualitySetting);
                BKAnalyticsManager.SendSessionEvent(analyticsEvent);
            }
        }

        public void OnShowSettingsSignal()
        {
            // Runs at PostConstruct and on each ShowSettingsSignal, so the panel plays its open
            // sound and reloads the model's active settings every time it is shown.
            SFXManager.Play("OpenPopup", false, null);
            _settings = GameSettingsModel.ActiveSettings;
            RefreshViewState();
            // Captured after the refresh, as the baseline for the close-time quality comparison.
            _startedQualitySetting = QualitySettingsService.CurrentQualitySetting;
        }

        public override void OnRemove()
        {
            // Unregisters the injected signals and the two typed view signals; the view's
            // OnDestroy clears the listeners on its parameterless signals.
            ShowSettingsSignal.RemoveListener(OnShowSettingsSignal);
            MediatedView.CommunityLinkClicked.RemoveListener(OnCommunityLinkClicked);
            SidePanelWillDisappearSignal.RemoveListener(OnSidePanelWillDisappear);
            MediatedView.QualitySettingChanged.RemoveListener(ChangeQualitySetting);
        }

        private void OnAchievementsClicked()
        {
            // An authenticated local user sees achievements at once. Otherwise authentication is
            // tried first and the UI opens only on success, and a failure is ignored.
            if (SocialGameServicesManager.Active.localUser != null && SocialGameServicesManager.Active.localUser.authenticated)
            {
                SocialGameServicesManager.Active.ShowAchievementsUI();
            }
            else
            {
                SocialGameServicesManager.TryToAuthenticate(success =>
                {
                    if (success)
                    {
                        SocialGameServicesManager.Active.ShowAchievementsUI();
                    }
                });
            }
        }

        private void OnCommunityLinkClicked(CommunityLinkType linkType)
        {
            var configuration = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>();
            string socialLink;
            // Each link type maps to its configured URL; an unknown type is logged and nothing
            // opens.
            switch (linkType)
            {
                case CommunityLinkType.Facebook:
                    socialLink = configuration.FacebookCommunityLink;
                    break;
                case CommunityLinkType.Instagram:
                    socialLink = configuration.InstagramCommunityLink;
                    break;
                case CommunityLinkType.Twitter:
                    socialLink = configuration.TwitterCommunityLink;
                    break;
                default:
                    JalsaVio.Log("Unrecognized CommunityLinkType provided");
                    return;
            }
            // An empty or missing link exits silently before the analytics event, so only links
            // that are actually opened get reported.
            if (socialLink.IsNullOrEmpty())
            {
                return;
            }
            ReportCommunityOpeningToAnalytics(linkType);
            OpenURLUtil.OpenURL(socialLink);
        }

        private void ReportCommunityOpeningToAnalytics(CommunityLinkType linkType)
        {
            var analyticsEvent = new BKAnalyticsEventOpenCommunityLink(linkType);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        private void RefreshViewState()
        {
            // Muted channels show a zero slider while _settings keeps the real volume. The view
            // setters used here suppress the view's own change signals, so a refresh does not
            // trigger a save.
            MediatedView.IsMusicMuted = _settings.IsMusicMuted;
            MediatedView.IsSFXMuted = _settings.IsSFXMuted;
            MediatedView.SFXVolume = _settings.IsSFXMuted ? 0f : _settings.SFXVolume;
            MediatedView.MusicVolume = _settings.IsMusicMuted ? 0f : _settings.MusicVolume;
            MediatedView.IsFacebookLoggedIn = BKFacebookService.IsLoggedIn;
            // Visitor notifications come from the model, not from _settings, which matches how
            // their toggle handler writes them.
            MediatedView.IsVisitorNotificationsEnabled = GameSettingsModel.VisitorNotificationsEnabled;
            MediatedView.IsGeneralNotificationsEnabled = _settings.GeneralNotificationsEnabled;
        }

        private void ReportNotificationSettingsToAnalytics()
        {
            var event1 = new BKAnalyticsComplexPeopleUpdateEvent();
            // The value is read from the view's toggle, not from _settings, and sent as a set
            // action on the person profile.
            event1.RegisterPersonData(PersonProperty.NotificationsGeneralEnabled, MediatedView.IsGeneralNotificationsEnabled, MixPanelPeopleActionType.set);
            BKAnalyticsManager.SendPeopleUpdate(event1);
        }

        private void ChangeQualitySetting(QualitySettingType qualitySettingType)
        {
            // The view is updated from the service after the assignment, so it shows whatever
            // level the service holds, and its raise and lower buttons are re-evaluated from that.
            QualitySettingsService.CurrentQualitySetting = qualitySettingType;
            MediatedView.SetCurrentQualitySetting(QualitySettingsService.CurrentQualitySetting);
        }
    }
}
