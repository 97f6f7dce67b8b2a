/*
 * Binds each star button and the close button by name through a popup config, then turns the
 * player's choice into one of two follow-up popups or a close. Only picks of four or more and
 * closes are reported to analytics; a low pick sends no event. The rating data comes from the
 * popup's context, or is created new when the context holds none.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Asks for a rating of one to five stars. A high rating opens the store page and thanks the player, a low one
    /// shows the sorry popup; either passes the rating data on, so its callback promise is resolved there.
    /// </summary>
    public class PopupRateUsStarsMediator : BasePopupMediator
    {
        /// <summary>
        /// Filled with 1 to STAR_COUNT, giving button names star1Button through star5Button; the
        /// popup's buttons must use these names.
        /// </summary>
        private const string STAR_BUTTON_NAME_FORMAT = "star{0}Button";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const int STAR_COUNT = 5;
        private const int MIN_STARS_FOR_STORE = 4;

        [Inject]
        public PopupRateUsStarsView MediatedView { get; private set; }

        [Inject]
        public IStoreUrlUtility StoreUrlUtil { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        protected override PopupType PopupType { get { return PopupType.RateUsStars; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedView; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            for (int stars = 1; stars <= STAR_COUNT; stars++)
            {
                // Each pass makes a copy so each lambda keeps its own count. The for variable is
                // shared, so without the copy every button would pass 6, the value left after the
                // loop.
                int selectedStars = stars;
                popupConfig.SetOnClick(string.Format(STAR_BUTTON_NAME_FORMAT, stars), () => OnStarsSelected(selectedStars));
            }
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnClose);
            popupConfig.ApplyToPopup(MediatedView);
        }

        protected override void OnBackClicked()
        {
            OnClose();
        }

        private void OnStarsSelected(int stars)
        {
            var rateUsData = MediatedView.Context as RateUsData ?? new RateUsData();
            rateUsData.SelectedAmountOfStart = stars;
            MediatedView.Close();
            // With MIN_STARS_FOR_STORE at 4, a pick of 4 goes to the store page and the thanks
            // popup, and a pick of 3 goes to the sorry popup.
            if (stars >= MIN_STARS_FOR_STORE)
            {
                ReportRateUs(stars, PopupRateUsActionType.Store);
                Application.OpenURL(StoreUrlUtil.GetPlatformStoreUrl());
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RateUsThanks, rateUsData, PopupPriorityType.Critical));
            }
            else
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RateUsSorry, rateUsData, PopupPriorityType.Critical));
            }
        }

        private void OnClose()
        {
            var rateUsData = MediatedView.Context as RateUsData;
            // Zero stars marks a close with no rating.
            ReportRateUs(0, PopupRateUsActionType.Close);
            MediatedView.Close();
            // Without a RateUsData context or its callback promise there is nothing to resolve.
            if (rateUsData != null && rateUsData.CallbackPromise != null)
            {
                rateUsData.CallbackPromise.Resolve();
            }
        }

        private void ReportRateUs(int stars, PopupRateUsActionType actionType)
        {
            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventRateUs(stars, actionType));
        }
    }
}
