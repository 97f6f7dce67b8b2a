/*
 * Runs on an application focus change, with the new focus state injected as ParamIsFocused. Losing
 * focus sends any claimed population resources to the game server and then notifies the server
 * that the player is offline. In both directions it then updates the analytics session.
 */
using BoardKings.Analytics;
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.Population;
using strange.extensions.command.impl;

namespace BoardKings.Game.LifeCycle.Commands
{
    public class ApplicationFocusCommand : Command
    {
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        
        [Inject] public bool ParamIsFocused { get; private set; }

        public override void Execute()
        {
            // When game loses focus send commands
            if (!ParamIsFocused)
            {
                // Resources are sent only when there were some to claim; offline is reported
                // either way.
                if (!PopulationService.ResourcesClaimed.IsZero)
                {
                    GameServerMediatorService.CollectBunniesResources(PopulationService.ResourcesClaimed, PopulationService.CurrentResourcesType);
                }
                GameServerMediatorService.NotifyPlayerAsOffline();
            }

            ReportAnalytics();
        }

        private void ReportAnalytics()
        {
            bool isPlayerInitialized = PlayerModel.IsInitialized;
            
            // A session begins on regaining focus only if none is running and the player model is
            // initialized. Losing focus ends a running session with false, unlike the true used on
            // quit.
            if (!BKAnalyticsManager.IsInSession && ParamIsFocused && isPlayerInitialized)
            {
                BKAnalyticsManager.BeginSession();
            }
            else if (!ParamIsFocused && BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.EndSession(false);
            }
        }
    }
}
