/*
 * Command that applies a piggy bank server response to the board owner. It subtracts the locally
 * known owner resources from the owner resources the server reports. It then dispatches that
 * difference through ModifyCurrentBoardOwnerResourcesSignal, which moves the local values to the
 * server's values as a delta and not as an overwrite. Only when the analytics manager reports an
 * active travel does it also record the requested steal percent and the gained resources in the
 * travel statistics.
 */
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Player.Remote.Signals;
using strange.extensions.command.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Commands
{
    public class ResponsePiggyBankReceiveResultCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        
        [Inject]
        public ModifyCurrentBoardOwnerResourcesSignal ModifyCurrentBoardOwnerResourcesSignal { get; private set; }

        [Inject]
        public ServerRequestPiggyBankMiniGame ParamServerRequestPiggyBankMiniGame { get; private set; }

        [Inject]
        public ServerResponsePiggyBankMiniGame ParamServerResponsePiggyBankMiniGame { get; private set; }

        /// <summary>
        /// Processes the response from the server. Sets the current Board Owner resources based on the server response.
        /// </summary>
        public override void Execute()
        {
            // For example, if the server reports 700 of a resource and the local owner has 1000,
            // the difference carries -300.
            BKResource differenceResources = (ParamServerResponsePiggyBankMiniGame.BoardOwnerResources - BoardModel.BoardOwner.Resources);

            ModifyCurrentBoardOwnerResourcesSignal.Dispatch(differenceResources);
            
            // Analytics run after the resource change has been dispatched.
            ReportToTravelAnalytics();
        }

        private void ReportToTravelAnalytics()
        {
            // Outside travel, nothing is recorded.
            if (!BKAnalyticsManager.IsInTravel)
                return;

            BKAnalyticsManager.TravelStatistics.ApplyPiggyBankPercent(ParamServerRequestPiggyBankMiniGame.PlayerStealPercent);
            BKAnalyticsManager.TravelStatistics.ApplyPiggyBankGains(ParamServerResponsePiggyBankMiniGame.PiggyBankStealGainResources);
        }
    }
}
