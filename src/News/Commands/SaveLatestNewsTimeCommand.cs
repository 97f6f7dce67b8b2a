/*
 * Command run with the time spent on the news panel. Unless the news collection is empty, it
 * reports the unread news to analytics, saves the latest read time in the news model, and
 * dispatches a signal that clears the news badge.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.GUI.News.Signals;
using DataObjects.Player.Data.News;
using strange.extensions.command.impl;

namespace BoardKings.News.Commands
{
    public class SaveLatestNewsTimeCommand : Command
    {
        [Inject]
        public INewsNotificationsModel NewsNotificationsModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public FinishedSavingLatestNewsTimeSignal FinishedSavingLatestNewsTimeSignal { get; set; }
        
        [Inject]
        public int TimeSpentOnNewsPanel { get; set; }

        public override void Execute()
        {
            // An empty collection skips the analytics report, the save and the signal, so the
            // badge is not cleared.
            if (NewsNotificationsModel.IsNewsCollectionEmpty())
            {
                return;
            }
              
            ReportToAnalytics();
            
            NewsNotificationsModel.SaveLatestNewsReadTime();
            FinishedSavingLatestNewsTimeSignal.Dispatch();
        }


        private void ReportToAnalytics()
        {
            IEnumerable<BaseNewsItem> unreadNews = NewsNotificationsModel.GetUnreadNews();

            // One params object collects data from every unread item, each adding its own part,
            // and is sent as a single event.
            NewsAnalyticParams analyticParams = new NewsAnalyticParams(TimeSpentOnNewsPanel);
            foreach (BaseNewsItem news in unreadNews)
            {
                news.UpdateNewsAnalyticParam(analyticParams);
            }

            BKAnalyticsEventNews newsEvent = new BKAnalyticsEventNews(analyticParams);
            BKAnalyticsManager.SendSessionEvent(newsEvent);
        }
    }
}
