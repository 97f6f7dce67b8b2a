/*
 * Runs the popup shown when reward videos run out. The close, OK and play buttons all close it
 * with a Closed report, and play also starts the reward video card sequence. A flag set in
 * OnRegister and cleared in OnRemove gates the per-frame Update. While the video adapter is
 * enabled, Update shows the play button when a video is available, and otherwise shows a countdown
 * to the next video.
 */
using BoardKings.Analytics.Events;
using BoardKings.Navigation;
using BoardKings.VideoReward;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupOutOfVideosMediator : BaseReportingPopupMediator
    {
        #region Inject

        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; private set; }

        [Inject]
        public PopupOutOfVideosView MediatedPopupOutOfVideosView { get; private set; }

        /// <summary>
        /// Enables the Update polling only while the mediator is registered.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            _timerEnabled = true;
        }

        public override void OnRemove()
        {
            base.OnRemove();

            _timerEnabled = false;
        }
        #endregion

        #region constants
        private const string CLOSE_BUTTON_NAME = "CloseButton";
        private const string OK_BUTTON_NAME = "OkButton";
        private const string PLAY_VIDEO_BUTTON_NAME = "PlayVideoButton";
        #endregion

        #region BaseReportingPopupMediator overrides

        protected override PopupType PopupType { get { return PopupType.VideoCapReached; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedPopupOutOfVideosView; } }

        #endregion

        #region BasePopupMediator overrides

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();

            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnCloseClicked);
            popupConfig.SetOnClick(OK_BUTTON_NAME, OnCloseClicked);
            // The play button closes the popup and starts the reward video sequence.
            popupConfig.SetOnClick(PLAY_VIDEO_BUTTON_NAME, () => { OnCloseClicked(); StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.OutOfVideo); });
            popupConfig.ApplyToPopup(MediatedPopupOutOfVideosView);
        }

        protected override void OnBackClicked()
        {
            ReportClosed(PopupActionType.Closed);
            base.OnBackClicked();
        }

        #endregion

        /// <summary>
        /// Shared close used by the close, OK and play buttons: reports Closed, then closes the
        /// view.
        /// </summary>
        private void OnCloseClicked()
        {
            ReportClosed(PopupActionType.Closed);
            MediatedBasePopupView.Close();
        }

        private bool _timerEnabled;

        /// <summary>
        /// Does nothing before registration, after removal or while the adapter is disabled, and
        /// the view keeps its last state in those cases.
        /// </summary>
        private void Update()
        {
            if (!_timerEnabled || !BKVideoRewardAdapter.IsEnabled)
                return;

            if (BKVideoRewardAdapter.IsVideoAvailable)
            {
                MediatedPopupOutOfVideosView.SetTimerVisible(false);
                MediatedPopupOutOfVideosView.SetPlayButtonVisibility(true);
            }
            else
            {
                //We use this state to delay the visibility of the timer and make sure it exists 1 loop before we use InternalAdapterVideosAvailable
                MediatedPopupOutOfVideosView.SetPlayButtonVisibility(false);
                MediatedPopupOutOfVideosView.SetTimerVisible(BKVideoRewardAdapter.InternalAdapterVideosAvailable);

                var timespan = BKVideoRewardAdapter.TimeToNextVideoGain;

                // The text is rewritten every frame from TimeToNextVideoGain, even while the timer
                // row is hidden.
                MediatedPopupOutOfVideosView.SetTimerText(timespan);
            }
        }
    }
}
