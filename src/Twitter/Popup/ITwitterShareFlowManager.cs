using RSG;

namespace BoardKings.Twitter.Popup
{
    /// <summary>
    /// The share popup's reward, text and link, and when it is offered; DisplayPopup resolves with how it was closed.
    /// </summary>
    public interface ITwitterShareFlowManager
    {
        int GemsReward { get; }
        TwitterPopupModeType TwitterPopupMode { get; }
        string TweetText { get; }
        string TweetURL { get; }
        bool WasPopupDismissed { get; }

        void Initialize(int gemsRward, TwitterPopupModeType popupMode);
        bool ShouldShowPopupOnEvent(TwitterPopupModeType popupMode);
        IPromise<TwitterPopupCloseType> DisplayPopup();
    }
}
