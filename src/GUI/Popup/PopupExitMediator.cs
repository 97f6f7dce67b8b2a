/*
 * Handles the exit popup: the view's quit signal calls Application.Quit, and its continue signal
 * closes the popup. The listeners are attached in OnInitialize, so the signals do nothing for this
 * mediator before that.
 */
using strange.extensions.signal.impl;
using UnityEngine;

using BoardKings.Analytics;
using BoardKings.Services;

namespace BoardKings.GUI.Popup
{
    public class PopupExitMediator :
        BasePopupMediator
    {
        [Inject]
        public PopupExitView PopupExitView
        {
            get;
            set;
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return this.PopupExitView;
            }
        }
        
        protected override PopupType PopupType
        {
            get
            {
                return BoardKings.GUI.Popup.PopupType.Exit;
            }
        }

        protected override void OnInitialize()
        {
            this.PopupExitView.QuitSignal.AddListener(this.OnQuitClicked);
            this.PopupExitView.ContinueSignal.AddListener(this.OnContinueClicked);
        }

        private void OnQuitClicked()
        {
            // Application.Quit is ignored when running inside the Unity editor.
            Application.Quit();
        }

        private void OnContinueClicked()
        {
            this.PopupExitView.Close();
        }
    }
}
