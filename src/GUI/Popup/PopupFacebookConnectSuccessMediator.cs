/*
 * Shows the reward granted for connecting to Facebook, read from the view's context as a
 * BKResource. Cash is short-formatted before being turned into an addition text; gems, and rolls
 * taken from Energy, are passed to the addition text directly. The play button and the background
 * close the popup.
 */
using strange.extensions.signal.impl;

using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Utils;
using MideRel.Logs;

namespace BoardKings.GUI.Popup
{
    public class PopupFacebookConnectSuccessMediator : BasePopupMediator
    {
        private const string CASH_AMOUNT_NAME = "cashAmount";
        private const string GEMS_AMOUNT_NAME = "gemsAmount";
        private const string ROLLS_AMOUNT_NAME = "rollsAmount";
        private const string PLAY_BUTTON_NAME = "playButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupFacebookConnectSuccessView MediatedPopupView { get; set; }
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        protected override PopupType PopupType
        {
            get { return PopupType.FacebookConnectSuccess; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }
        
        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            // The nullable cast gives null for a null context and throws for a context of any
            // other type.
            BKResource? resource = (BKResource?)MediatedPopupView.Context;
            if (!resource.HasValue)
            {
                BKLoggingService.Log("Provided empty resources for a facebook connect popup", LogLevelType.Error);
                // Returning here also leaves the amount texts and the close handlers unset.
                return;
            }

            // Only cash goes through the short format; the gem and roll amounts reach
            // GetAdditionCurrencyText unformatted.
            string formattedMoney = StringFormattingUtils.GetShortFormatCash(resource.Value.Keys, 3, true);
            string moneyText = StringFormattingUtils.GetAdditionCurrencyText(formattedMoney);
            popupConfig.SetText(CASH_AMOUNT_NAME, moneyText);
            popupConfig.SetText(GEMS_AMOUNT_NAME, StringFormattingUtils.GetAdditionCurrencyText(resource.Value.PremiumCurrency));
            popupConfig.SetText(ROLLS_AMOUNT_NAME, StringFormattingUtils.GetAdditionCurrencyText(resource.Value.Energy));
            popupConfig.SetClickToClose(PLAY_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }
    }
}
