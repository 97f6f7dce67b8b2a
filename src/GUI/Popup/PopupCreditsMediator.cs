/*
 * Shows the credits popup with the player's public id and the app version. The close button and
 * the background close it. Everything is recorded in one PopupConfig during OnInitialize and
 * applied once at the end, so the values reflect the moment the mediator initializes.
 */
using BoardKings.GameSettings;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Configuration;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using JetBrains.Annotations;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupCreditsMediator : BasePopupMediator
    {
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";

        private const string PLAYER_ID_NAME = "playerid";
        private const string APP_VERSION_NAME = "appversion";

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IGameSettingsModel GameSettingsModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public PopupCreditsView MediatedPopupCreditsView { get; private set; }

        protected override PopupType PopupType
        {
            get { return PopupType.Credits; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupCreditsView; }
        }

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            // Both elements only close the popup; since no SetOnClick is used,
            // OnPopupButtonClicked is never attached.
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);

            PopulatePlayerId(popupConfig);
            PopulateAppVersion(popupConfig);

            popupConfig.ApplyToPopup(MediatedPopupCreditsView);
        }

        private void PopulatePlayerId(PopupConfig popupConfig)
        {
            string playerLocalId = PlayerModel.PublicPlayerId;
            // Written as input text, so the element named playerid must be an input field for the
            // id to show.
            popupConfig.SetInputText(PLAYER_ID_NAME, playerLocalId);
        }

        private void PopulateAppVersion(PopupConfig popupConfig)
        {
            // The bundle version comes from the BuildConfiguration, read again every time the
            // popup initializes.
            BuildConfiguration configuration = ConfigurationManager.GetConfiguration<BuildConfiguration>();
            string appVersion = configuration.BundleVersion;
            popupConfig.SetText(APP_VERSION_NAME, appVersion);
        }
    }
}
