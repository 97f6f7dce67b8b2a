/*
 * Confirm-popup mediator for buying over a cap. It only supplies the view, the popup type and the
 * log prefix; the confirm flow itself lives in BasePopupConfirmMediator.
 */
using BoardKings.Landmarks;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupBuyOverCapMediator : BasePopupConfirmMediator
    {
        /// <summary>
        /// Returned through LoggerPrefix so the base class can tag its log lines for this popup.
        /// </summary>
        private const string LOGGER_PREFIX = "BuyOverCap Popup";

        [Inject]
        public PopupBuyOverCapView PopupView { get; set; }

        [Inject]
        public ILandmarkService LandmarkService { get; set; }


        protected override PopupView MediatedBasePopupView
        {
            get { return PopupView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.BuyOverCap; }
        }

        protected override string LoggerPrefix
        {
            get { return LOGGER_PREFIX; }
        }
    }
}
