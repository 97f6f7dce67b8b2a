using System.Collections.Generic;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Services;

namespace BoardKings.Game
{
    /// <summary>
    /// Context used to collection session type and other data needed during the loading process
    /// </summary>
    public class BKLoadingContext
    {
        /// <summary>
        /// Read by ReconnectCommand when the login sequence has finished, to choose the session for
        /// the next preloader visit.
        /// </summary>
        public BKSessionType SessionType;

        public BKLoadingContext()
        {
            // Created once here and exposed without a public setter, so callers append to this one
            // list rather than replace it.
            CachedPreloadAnalyticsEvents = new List<BaseBKPreloadAnalyticsEvent>();
            DidSendCachedEvents = false;
        }

        public List<BaseBKPreloadAnalyticsEvent> CachedPreloadAnalyticsEvents { get; private set; }

        /// <summary>
        /// Starts false; nothing here sets it, so whoever sends the cached events is expected to
        /// flip it.
        /// </summary>
        public bool DidSendCachedEvents { get; set; }
    }
}
