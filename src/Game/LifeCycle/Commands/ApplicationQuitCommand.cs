/*
 * On application quit, ends any running analytics session, commits saves through LanviTor and
 * notifies the game server that the player is offline, in that order.
 */
using BoardKings.Analytics;
using BoardKings.Game.Communication;
using MideRel.SaveManger;
using strange.extensions.command.impl;

namespace BoardKings.Game.LifeCycle.Commands
{
    public class ApplicationQuitCommand : Command
    {
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediator { get; private set; }

        public override void Execute()
        {
            ReportToAnalytics();
            LanviTor.CommitSaves();
            GameServerMediator.NotifyPlayerAsOffline();
        }

        private void ReportToAnalytics()
        {
            if (BKAnalyticsManager.IsInSession)
            {
                // Passes true here, whereas pause and focus loss pass false.
                BKAnalyticsManager.EndSession(true);
            }
        }
    }
}
