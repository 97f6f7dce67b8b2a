/*
 * Connects the reward-video admin panel to the video reward system. The play button dispatches the
 * reward video sequence, tagged as triggered from the admin panel, and Update writes the current
 * video availability into the view's label.
 */
using BoardKings.Utils.StrangeIOC;
using BoardKings.VideoReward;
using System;

namespace BoardKings.GUI.AdminPanel
{
    public class RewardVideoAdminPanelMediator : BaseMediator<RewardVideoAdminPanelView>
    {
        private const string AVAILABILITY_TEXT_FORMAT = "Vids: {0}/{1} Gain in: {2}s";
        
        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.PlayVideoButtonClicked += OnPlayVideoButtonClicked;

        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Pairs with the subscription in OnRegister, so a removed mediator no longer reacts to
            // the view's button.
            MediatedView.PlayVideoButtonClicked -= OnPlayVideoButtonClicked;
        }

        private void OnPlayVideoButtonClicked()
        {
            StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.AdminPanel);
        }

        protected void Update()
        {
            var videoCount = BKVideoRewardAdapter.AvailableVideoCount;
            var maxVideoCount = BKVideoRewardAdapter.MaxAvailableVideos;
            var timeToGain = BKVideoRewardAdapter.TimeToNextVideoGain;

            // For example, 2 of 5 videos with 90 seconds left gives "Vids: 2/5 Gain in: 90s".
            // TotalSeconds is a double, so fractional seconds can appear.
            var text = String.Format(AVAILABILITY_TEXT_FORMAT, videoCount, maxVideoCount, timeToGain.TotalSeconds);
            
            MediatedView.SetAvailabilityText(text);
        }
    }
}
