/*
 * Full campaign service: joins the basic view and score setting with campaign state, the active
 * player score, and int damage and occupy types. Login data comes in through InitializeLoginData,
 * InitializeTournament returns a promise, and TryDisplayPrizeCollectView resolves with a bool.
 */
using System;
using BoardKings.PlayerTrial;
using BoardKings.Tournament.Data;
using RSG;
using UnityEngine;

namespace BoardKings.Tournament
{
    public interface ITournamentCampaignService : IPlayerTrialData, IBasicTournamentCampaignService, ITournamentScoreSetter
    {
        event Action ActiveTournamentTimerUpdated;

        TournamentCampaignStateType TournamentCampaignState { get; }
        long ActiveTournamentPlayerScore { get; }
        int TournamentCampaignDamageType { get; }

        int TournamentCampaignOccupyType { get; }
        bool TournamentCampaignHelpAlreadyShown { get; set; }


        void InitializeLoginData(TournamentLoginData loginData);
        IPromise InitializeTournament();
        IPromise<bool> TryDisplayPrizeCollectView();
    }
}
