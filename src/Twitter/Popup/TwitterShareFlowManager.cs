/*
 * Decides whether the Twitter share popup should appear for a given trigger, shows it, and turns
 * its close into a promise. Initialize stores the reward and mode, and takes the tweet text and
 * URL from configuration, using built-in defaults when those are null or empty.
 * ShouldShowPopupOnEvent matches the mode and checks a per-player dismissed flag. DisplayPopup
 * dispatches the show signal and listens for the closed signal. On close, the promise resolves
 * with the close type and the flag is saved, so later checks return false for that player.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Twitter.Signals;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.SaveManger;
using RSG;

namespace BoardKings.Twitter.Popup
{
    public class TwitterShareFlowManager : ITwitterShareFlowManager
    {
        private const string DEFAULT_TWEET_TEXT = "Think you can beat me? #boardkings #gamingposts #game";

        private const string DEFAULT_TWEET_URL = "http://m.links.example/share";

        /// <summary>
        /// The player's public id fills the placeholder, so each player on the device has a
        /// separate dismissed flag.
        /// </summary>
        private const string TWITTER_POPUP_DISMISSED_SAVE_KEY_FORMAT = "{0}_TwitterPopupDismissed";

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public TwitterPopupClosedSignal TwitterPopupClosedSignal { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; set; }

        public int GemsReward { get; private set; }

        public TwitterPopupModeType TwitterPopupMode { get; private set; }

        public string TweetText { get; private set; }

        public string TweetURL { get; private set; }

        /// <summary>
        /// True once the stored value under the player's key is above zero, which
        /// MarkPopupDismissed sets by writing 1.
        /// </summary>
        public bool WasPopupDismissed
        {
            get
            {
                return LanviTor.Load(GetTwitterPopupSaveKey(), 0) > 0;
            }
        }

        public void Initialize(int gemsRward, TwitterPopupModeType popupMode)
        {
            GemsReward = gemsRward;
            TwitterPopupMode = popupMode;

            var twitterConfig = ConfigurationManager.GetConfiguration<TwitterConfiguration>();
            var taskText = twitterConfig.TweetText;
            var taskUrl = twitterConfig.TweetURL;

            TweetText = taskText.IsNullOrEmpty() ? DEFAULT_TWEET_TEXT : taskText;
            TweetURL = taskUrl.IsNullOrEmpty() ? DEFAULT_TWEET_URL : taskUrl;
        }

        public bool ShouldShowPopupOnEvent(TwitterPopupModeType popupMode)
        {
            // The enum's default value never matches, even if Initialize stored that same default
            // as the mode.
            if (popupMode == default(TwitterPopupModeType))
            {
                return false;
            }
            return TwitterPopupMode == popupMode && !WasPopupDismissed;
        }

        private RSG.Promise<TwitterPopupCloseType> _currentPopupPromise;

        public RSG.IPromise<TwitterPopupCloseType> DisplayPopup()
        {
            // Only one popup promise is tracked; a pending one is rejected before it is replaced,
            // so its callers see a failure instead of waiting forever.
            if (_currentPopupPromise != null)
            {
                _currentPopupPromise.RejectWithGenericException("Unfulfilled twitter popup promise");
            }

            _currentPopupPromise = new Promise <TwitterPopupCloseType>();

            var data = new ShowPopupData(PopupType.TwitterShare);
            data.TriggerName = TwitterPopupMode.ToString();

            ShowPopupSignal.Dispatch(data);

            // The listener is added after the show dispatch and removed in the handler, so it
            // reacts to a single close.
            TwitterPopupClosedSignal.AddListener(OnTwitterPopupClosed);

            return _currentPopupPromise;
        }

        private void OnTwitterPopupClosed(TwitterPopupCloseType closeType)
        {
            TwitterPopupClosedSignal.RemoveListener(OnTwitterPopupClosed);
            _currentPopupPromise.Resolve(closeType);
            _currentPopupPromise = null;
            // Every close type counts as dismissal, whatever button closed the popup.
            MarkPopupDismissed();
        }

        protected void MarkPopupDismissed()
        {
            LanviTor.SaveInt(GetTwitterPopupSaveKey(), 1);
        }

        private string GetTwitterPopupSaveKey()
        {
            return string.Format(TWITTER_POPUP_DISMISSED_SAVE_KEY_FORMAT, PlayerModel.PublicPlayerId);
        }
    }
}
