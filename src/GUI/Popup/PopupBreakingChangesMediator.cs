/*
 * Runs a popup that requires an app update. Its only wired button reports the close, opens the
 * platform store page and then quits the application. The click is attached by element name
 * through a PopupConfig when the mediator initializes.
 */
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Utils;
using RSG;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

using BoardKings.GUI.Popup.Signals;
using MideRel.Configuration;

using Utils.GUI;

using PopupType = BoardKings.GUI.Popup.PopupType;
using MideRel.Configuration.Interfaces;

namespace BoardKings.GUI.Popup
{
    public class PopupBreakingChangesMediator : BaseReportingPopupMediator
    {
        /// <summary>
        /// Must equal the ElementName of an element in the view; if no element matches,
        /// ApplyToPopup wires nothing and the button does nothing.
        /// </summary>
        private const string UPDATE_BUTTON_NAME = "updateButton";

        [Inject]
        public PopupBreakingChangesView MediatedPopupView { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IStoreUrlUtility StoreUrlUtil { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.BreakingChanges; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(UPDATE_BUTTON_NAME, OnUpdateClicked);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        private void OnUpdateClicked()
        {
            // Reported before leaving the app, because Application.Quit comes later in this same
            // call.
            ReportClosed (PopupActionType.Closed);

            var uri = StoreUrlUtil.GetPlatformStoreUrl();
            Application.OpenURL(uri);
            Application.Quit();
        }
    }
}
