/*
 * Read side of the layout quest: current and cached quest, enabled flag, item distribution and
 * three signals. Its two requests return promises of ServerResponseBuyQuestItems and
 * ServerResponseLayoutTransition, the types IMockServer returns directly.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Building;
using RSG;
using strange.extensions.signal.impl;
using Debug = UnityEngine.Debug;

namespace BoardKings.Layouts
{
    public interface ILayoutQuestService
    {
        BaseQuestData LayoutQuest { get; }
        BaseQuestData CachedLayoutQuest { get; }
        bool LayoutQuestEnabled { get; }
        List<int> QuestItemsDistribution { get; }
        Signal LayoutQuestStartedSignal { get; }
        Signal LayoutQuestChangedSignal { get; }
        Signal LayoutQuestItemsShuffleSignal { get; }
        
        IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems();
        IPromise<ServerResponseLayoutTransition> RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType sourceType);
    }
}
