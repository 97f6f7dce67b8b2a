/*
 * Runs the popup that follows a rate-us choice. It reads RateUsData from the view context for the
 * selected star count and sends a rate-us analytics event with Close or Support. It then closes
 * the view and resolves the data's callback promise. Support also opens the support URL built from
 * configuration, player and resources data. Back, background and the close button all take the
 * close path.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Configuration.Interfaces;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
    public class PopupRateUsSorryMediator : BasePopupMediator
    {
        #region constants

        private const string SUPPORT_BUTTON_NAME = "supportButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";

        #endregion
        #region Inject

        [Inject]
        public PopupRateUsSorryView MediatedView { get; private set; }

        [Inject]
        public IStoreUrlUtility StoreUrlUtil { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }
        #endregion

        #region BasePopupMediator overrides

        protected override PopupType PopupType { get { return PopupType.RateUsSorry; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedView; } }

        #endregion

        #region BasePopupMediator overrides

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();

            popupConfig.SetOnClick(BACKGROUND_NAME, CloseAndReportRateUsSorry);
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, CloseAndReportRateUsSorry);
            popupConfig.SetOnClick(SUPPORT_BUTTON_NAME, OnSupportClicked);
            popupConfig.ApplyToPopup(MediatedView);
        }

        /// <summary>
        /// Order: report, then close and resolve, then open the URL.
        /// </summary>
        private void OnSupportClicked()
        {
            ReportRateUsAnalytic(((RateUsData)MediatedView.Context).SelectedAmountOfStart, PopupRateUsActionType.Support);
            CloseRateUsSorry();
            OpenURLUtil.OpenSupportURL(ConfigurationManager, PlayerModel, ResourcesModel);
        }

        private void CloseAndReportRateUsSorry()
        {            
            ReportRateUsAnalytic(((RateUsData)MediatedView.Context).SelectedAmountOfStart, PopupRateUsActionType.Close);          
            CloseRateUsSorry();
        }

        /// <summary>
        /// Every exit path ends here, resolving the data's callback promise after the view is
        /// closed.
        /// </summary>
        private void CloseRateUsSorry()
        {
            MediatedView.Close();
            var rateUsData = (RateUsData) MediatedView.Context;
            rateUsData.CallbackPromise.Resolve();
        }

        protected override void OnBackClicked()
        {
            CloseAndReportRateUsSorry();
        }
        #endregion

        /// <summary>
        /// Sends the star count and the chosen action as one session event.
        /// </summary>
        private void ReportRateUsAnalytic(int selectedAmountOfStars, PopupRateUsActionType popupRateUsActionType)
        {
            BKAnalyticsEventRateUs analyticEvent = new
                BKAnalyticsEventRateUs(selectedAmountOfStars, popupRateUsActionType);

            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }
    }
}
