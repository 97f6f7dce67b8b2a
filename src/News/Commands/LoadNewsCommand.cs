/*
 * Command that has the news model load and sort an injected list of news items. It then dispatches
 * NewsSortedSignal with the injected login flag, which listeners such as the news badge use to
 * recount.
 */
using System.Collections.Generic;
using BoardKings.GUI.News.Signals;
using DataObjects.Player.Data.News;
using strange.extensions.command.impl;

namespace BoardKings.News.Commands
{
    public class LoadNewsCommand : Command
    {
        [Inject]
        public INewsNotificationsModel NewsNotificationsModel {get; set;}
        [Inject]
        public List<BaseNewsItem> newsItemList { get; set; }
        [Inject]
        public NewsSortedSignal NewsSortedSignal { get; set; }
        [Inject]
        public bool IsFromLogin { get; set; }

        public override void Execute()
        {
            NewsNotificationsModel.LoadAndSortNews(newsItemList);
            // Dispatched only after sorting, so listeners read the updated model.
            NewsSortedSignal.Dispatch(IsFromLogin);
        }
    }
}
