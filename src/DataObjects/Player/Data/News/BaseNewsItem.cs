/*
 * Holds one news entry: who acted, when it happened as a tick timestamp, and whether it is
 * archived. SecondsAgo turns the gap between now and When into whole seconds, and GetTimeAgoText
 * sorts that into a short relative label. Subclasses override GetInfoText for their message and
 * UpdateNewsAnalyticParam to add their share to a shared NewsAnalyticParams; the base versions
 * give a fallback text and add nothing.
 */
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Timing;
using BoardKings.Utils;

namespace DataObjects.Player.Data.News
{
    public class BaseNewsItem
    {
        private readonly string DEFAULT_NEWS_INFO_TEXT = "Couldn't understand the news";

        public BaseNewsItem(BasePlayer byWhom)
        {
            ByWhom = byWhom;
        }

        #region Public Properties

        public BasePlayer ByWhom { get; set; }

        /// <summary>
        /// Must be in the same tick units as TimestampUtil's current time, because SecondsAgo
        /// subtracts it directly from that value.
        /// </summary>
        public long When { get; set; }

        public bool IsArchived { get; set; }

        public int SecondsAgo
        {
            get
            {
                var nowTicks = TimestampUtil.GetCurrentTimestampInTicks();
                var secondsAgo = TimestampUtil.GetSecondsFromTicks(nowTicks - When);
                // The cast truncates, so 59.9 seconds reads as 59; a When ahead of the current
                // time gives a negative result.
                var secondsAgoInt = (int) secondsAgo;
                return secondsAgoInt;
            }
        }

        #endregion

        #region Public Methods

        public string GetTimeAgoText()
        {
            var totalSecondsAgo = SecondsAgo;

            // Also catches negative ages, so an item stamped slightly in the future still reads as
            // just now.
            if (totalSecondsAgo < 1)
            {
                return "just now";
            }

            if (totalSecondsAgo < StringFormattingUtils.SECONDS_IN_MINUTE)
            {
                return totalSecondsAgo.ToString("0") + " sec";
            }

            if (totalSecondsAgo < StringFormattingUtils.SECONDS_IN_HOUR)
            {
                // Integer division drops the remainder, so an age just short of two minutes still
                // shows as 1 min.
                return (totalSecondsAgo / StringFormattingUtils.SECONDS_IN_MINUTE).ToString("0") + " min";
            }

            if (totalSecondsAgo < StringFormattingUtils.SECONDS_IN_DAY)
            {
                return (totalSecondsAgo / StringFormattingUtils.SECONDS_IN_HOUR).ToString("0") + " hrs";
            }

            var daysAgo = totalSecondsAgo / StringFormattingUtils.SECONDS_IN_DAY;
            // Only the day bucket switches between singular and plural; min and hrs are used for
            // every count.
            return daysAgo.ToString("0") + (daysAgo == 1 ? " day" : " days");
        }

        public virtual string GetInfoText()
        {
            return DEFAULT_NEWS_INFO_TEXT;
        }

        public virtual void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
        }
        #endregion
    }
}
