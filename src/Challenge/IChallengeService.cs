/*
 * Challenge service combining player trial service and data with tournament score setting. It
 * exposes the campaign state, player score, a nullable running challenge type, start and end
 * promotion popup data, bar timer visibility and a timer tick event. It is initialized from
 * challenge login data behind a promise, and TryDisplayPrizeCollectView resolves with a bool.
 */
using BoardKings.Challenge.Data;
using BoardKings.LoginSettings;
using BoardKings.PlayerTrial;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using RSG;
using System;

namespace BoardKings.Challenge
{
    public interface IChallengeService : IPlayerTrialService, IPlayerTrialData, ITournamentScoreSetter
    {
        TournamentCampaignStateType ChallengeState { get; }
        long ChallengePlayerScore { get; }
        TrialTypes? RunningChallengeType { get; }
        PromotionPopupData StartPopupData { get; }
        PromotionPopupData EndPopupData { get; }
        bool IsBarTimerVisible { get; }

        event Action ChallengeTimerTicked;

        IPromise InitiailizeChallenge(ChallengeLoginData loginData);

        IPromise<bool> TryDisplayPrizeCollectView();
    }
}
