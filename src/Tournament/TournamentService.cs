using BoardKings.Game.Communication;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Tournament
{
    /// <summary>
    /// One tournament of the campaign: its leaderboard, prizes and prize collection. New campaign
    /// data from the server and each collected prize are passed on to the campaign service.
    /// </summary>
    public class TournamentService : PlayerTrialServiceBase
    {
        public TournamentService(IGameServerMediatorService gameServerMediator, TrialServiceData trialServiceData)
        {
            TournamentCampaignDataUpdatedSignal = new Signal<TournamentCampaign>();
            TournamentPrizeCollectedSignal = new Signal<ServerResponseCollectTournamentPrize, byte?>();
            InitializeInternal(gameServerMediator, trialServiceData);
        }

        public Signal<TournamentCampaign> TournamentCampaignDataUpdatedSignal { get; private set; }

        /// <summary>
        /// The collect response and the prize theme id the tournament had.
        /// </summary>
        public Signal<ServerResponseCollectTournamentPrize, byte?> TournamentPrizeCollectedSignal { get; private set; }

        protected override void ProcessLeaderboardResponse(ServerResponseTournamentLeaderboard response)
        {
            base.ProcessLeaderboardResponse(response);
            if (response.Campaign != null)
            {
                TournamentCampaignDataUpdatedSignal.Dispatch(response.Campaign);
            }
        }

        protected override TrialPrize ProcessPrizeCollectResponse(ServerResponseCollectTournamentPrize response)
        {
            byte? prizeThemeId = PrizeThemeId;
            var prize = base.ProcessPrizeCollectResponse(response);
            TournamentPrizeCollectedSignal.Dispatch(response, prizeThemeId);
            return prize;
        }
    }
}
