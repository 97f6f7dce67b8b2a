/*
 * Session event Twitter_Popup_Close, describing how the share popup was closed. The constructor
 * turns the popup mode and the close type into fixed labels through two switches and keeps the
 * reward amount. ItemType always reports "Gems".
 */
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;

namespace BoardKings.Analytics.Events.TwitterShare
{
    public class BKAnalyticsEventTwitterSharePopupClosed : BaseBKAnalyticsSessionEvent
    {
        private const string TRIGGER_NAME_OUT_OF_ROLLS = "OutOfRolls";
        private const string TRIGGER_NAME_LOGIN = "Intro";
        private const string ACTION_NAME_TWEET = "Approve";
        private const string ACTION_NAME_CLOSE = "Close";
        private const string DEFAULT_ITEM_TYPE = "Gems";
        
        public BKAnalyticsEventTwitterSharePopupClosed(TwitterPopupModeType popupMode, 
            TwitterPopupCloseType closeType, int rewardAmount) : base("Twitter_Popup_Close") {
            
            ItemAmount = rewardAmount;

            // Only the two listed modes get a label, so any other mode value leaves TriggeredBy
            // null. For example, OnOutOfRolls gives "OutOfRolls".
            switch (popupMode) {
                case TwitterPopupModeType.OnLogin:
                    TriggeredBy = TRIGGER_NAME_LOGIN;
                    break;
                case TwitterPopupModeType.OnOutOfRolls:
                    TriggeredBy = TRIGGER_NAME_OUT_OF_ROLLS;
                    break;
            }

            // Tweet gives "Approve" and Dismiss gives "Close"; any other close type leaves
            // PopupActionTaken null.
            switch (closeType) {
                case TwitterPopupCloseType.Tweet:
                    PopupActionTaken = ACTION_NAME_TWEET;
                    break;
                case TwitterPopupCloseType.Dismiss:
                    PopupActionTaken = ACTION_NAME_CLOSE;
                    break;
            }
        }

        public string TriggeredBy { get; private set; }
        public string PopupActionTaken { get; private set; }
        public string ItemType { get { return DEFAULT_ITEM_TYPE; } }
        public int ItemAmount { get; private set; }
    }
}
