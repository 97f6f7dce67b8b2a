/*
 * Holds one trial's state on the client and fetches its prize tiers, leaderboard and prize
 * collection from the game server through the mediator. InitializeInternal must run first, because
 * the data-backed properties read the trial data object it stores and every server call goes
 * through the mediator it stores. GetLeaderboard chains the prize request before the leaderboard
 * request. The process methods write server results back into the trial data and into the Prizes
 * and Leaderboard lists. Each request wraps the mediator promise in a new one, so both a non-OK
 * status and a thrown error end as a rejection.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.Tournament.Communication;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.PlayerTrial
{
    public class PlayerTrialServiceBase : IPlayerTrialService
    {
        #region Exceptions
        private const string EXCEPTION_NO_RESPONSE_FROM_SERVER = "No response from server";
        private const string EXCEPTION_TRIAL_ID_NOT_SET = "Trial ID is null or empty";
        private const string EXCEPTION_LEADERBOARD_NULL_OR_EMPTY = "Leaderboard returned empty or null";
        #endregion

        /// <summary>
        /// Set by InitializeInternal; every data-backed property below dereferences it, so it must
        /// be set before any of them is read.
        /// </summary>
        protected BoardKings.PlayerTrial.Data.TrialServiceData _serviceData;
        private IGameServerMediatorService _gameServerMediator;

        #region Properties
        public string TrialId => _serviceData.TrialId;
        public string TrialName => _serviceData.TrialName;
        public byte? PrizeThemeId => _serviceData.PrizeThemeId;
        public int RemainingTimeInSeconds
        {
            get => _serviceData.TrialRemainingTimeInSeconds;
            set => _serviceData.TrialRemainingTimeInSeconds = value;
        }
        public bool PrizeClaimed => _serviceData.PrizeClaimed;
        public long PlayerConditionScore => _serviceData.PlayerConditionScore;

        public List<LeaderboardPositionPrize<GiftingValuablesType>> Prizes { get; private set; }
        public string LeaderboardId { get; private set; }
        public List<LeaderboardPlayer> Leaderboard { get; private set; }
        public string TrialDescription => _serviceData.TrialDescription;
        /// <summary>
        /// Converts the remaining seconds into a span, e.g. 90 seconds gives 1 minute 30 seconds.
        /// </summary>
        public TimeSpan TimeToEnd => TimeSpan.FromSeconds(Convert.ToDouble(RemainingTimeInSeconds));
        #endregion

        public void InitializeInternal(IGameServerMediatorService gameServerMediator, TrialServiceData trialServiceData)
        {
            _gameServerMediator = gameServerMediator;
            _serviceData = trialServiceData;
        }

        /// <summary>
        /// Returns null when the leaderboard is not loaded or is empty; otherwise returns the first
        /// entry whose public id matches, or null if none does.
        /// </summary>
        public LeaderboardPlayer GetLeaderboardPlayerById(string publicPlayerId)
        {
            if (Leaderboard.IsNullOrEmpty())
                return null;

            return Leaderboard.FirstOrDefault(player => player.PublicPlayerId == publicPlayerId);
        }

        /// <summary>
        /// The first tier in list order that contains the position wins, so overlapping tiers
        /// depend on order: with tiers Between 1..3 then GreaterThanOrEqual 1, position 2 takes the
        /// first.
        /// </summary>
        public LeaderboardPositionPrize<GiftingValuablesType> GetPrizeByPosition(int position)
        {
            return Prizes.FirstOrDefault(prizeTier => IsPlayerInTier(position, prizeTier));
        }

        /// <summary>
        /// Bounds are inclusive: Between 1 and 3 accepts positions 1, 2 and 3. The single-bound
        /// operators read only PositionOperatorValue1, and an unknown operator matches nothing.
        /// </summary>
        public bool IsPlayerInTier(int position, LeaderboardPositionPrize<GiftingValuablesType> prizeTier)
        {
            switch (prizeTier.PositionOperator)
            {
                case PositionOperatorType.Between:
                    return position >= prizeTier.PositionOperatorValue1 && position <= prizeTier.PositionOperatorValue2;
                case PositionOperatorType.Equal:
                    return position == prizeTier.PositionOperatorValue1;
                case PositionOperatorType.GreaterThanOrEqual:
                    return position >= prizeTier.PositionOperatorValue1;
                case PositionOperatorType.LesserThanOrEqual:
                    return position <= prizeTier.PositionOperatorValue1;
                default:
                    return false;
            }
        }

        #region Server Communication Requests
        public IPromise GetLeaderboard(bool cached = false)
        {
            Promise promise = new Promise();

            // Prizes are fetched or reused before the leaderboard is requested; a rejection from
            // either step skips the check below and goes to Catch.
            Promise.Sequence(GetPrizeData, () => RequestLeaderboard(cached))
                .Then(() =>
                {
                    // A successful reply that held no players still counts as a failure for
                    // callers.
                    if (Leaderboard.IsNullOrEmpty())
                    {
                        promise.RejectWithGenericException(EXCEPTION_LEADERBOARD_NULL_OR_EMPTY);
                    }
                    else
                    {
                        promise.Resolve();
                    }
                }).Catch(ex => promise.Reject(ex));

            return promise;
        }

        public IPromise GetPrizeData()
        {
            // Prizes are fetched once and then reused. An empty list from the server is not kept
            // as a cache, so the next call asks again.
            if (!Prizes.IsNullOrEmpty())
            {
                return Promise.Resolved();
            }
            else
            {
                Promise promise = new Promise();

                _gameServerMediator.RequestTournamentPrizes(TrialId)
                    .Then((ServerResponseTournamentPrizes response) =>
                    {
                        // Any status other than OK is reported with the same no-response message.
                        if (response.Result == ServerResponseStatusType.OK)
                        {
                            ProcessGetPrizesResponse(response);
                            promise.Resolve();
                        }
                        else
                        {
                            promise.RejectWithGenericException(EXCEPTION_NO_RESPONSE_FROM_SERVER);
                        }
                    }).Catch(ex => promise.Reject(ex));

                return promise;
            }
        }

        public IPromise<TrialPrize> CollectTrialPrize()
        {
            Promise<TrialPrize> promise = new Promise<TrialPrize>();

            _gameServerMediator.CollectTournamentPrize(TrialId)
                .Then((ServerResponseCollectTournamentPrize response) =>
                {
                    if (response.Result == ServerResponseStatusType.OK)
                    {
                        // May be null when the server granted nothing; the promise resolves with
                        // it either way.
                        var prize = ProcessPrizeCollectResponse(response);
                        promise.Resolve(prize);
                    }
                    else
                    {
                        promise.RejectWithGenericException<TrialPrize>(EXCEPTION_NO_RESPONSE_FROM_SERVER);
                    }
                }).Catch(ex => promise.Reject(ex));

            return promise;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// With cached set, an already loaded non-empty leaderboard is reused; otherwise, or when
        /// it is empty, the server is asked again. A missing trial id rejects before either path.
        /// </summary>
        public IPromise RequestLeaderboard(bool cached)
        {
            Promise promise = new Promise();

            if (TrialId.IsNullOrEmpty())
            {
                promise.RejectWithGenericException(EXCEPTION_TRIAL_ID_NOT_SET);
                return promise;
            }
            if (cached && !Leaderboard.IsNullOrEmpty())
            {
                promise.Resolve();
                return promise;
            }

            _gameServerMediator.RequestTournamentLeaderboard(TrialId)
                .Then((ServerResponseTournamentLeaderboard response) =>
                {
                    if (response.Result == ServerResponseStatusType.OK)
                    {
                        ProcessLeaderboardResponse(response);
                        promise.Resolve();
                    }
                    else
                    {
                        promise.RejectWithGenericException(EXCEPTION_NO_RESPONSE_FROM_SERVER);
                    }
                }).Catch(ex => promise.Reject(ex));

            return promise;
        }

        protected virtual void ProcessGetPrizesResponse(ServerResponseTournamentPrizes response)
        {
            // A null list becomes empty, so later reads need no null check. The theme id goes into
            // the trial data and the leaderboard id into this object.
            Prizes = response.PositionPrizes ?? new List<LeaderboardPositionPrize<GiftingValuablesType>>();
            _serviceData.PrizeThemeId = response.ThemeId;
            LeaderboardId = response.LeaderBoardId;
        }

        protected virtual TrialPrize ProcessPrizeCollectResponse(ServerResponseCollectTournamentPrize response)
        {
            // Example: zero delta resources and no theme id give a null prize; either one present
            // yields a prize.
            var isPrizeEmpty = response.DeltaResources.IsZero && !response.ThemeId.HasValue;
            var prize = isPrizeEmpty? null : new TrialPrize(response.DeltaResources, response.ThemeId);
            // Marked claimed even when the prize is empty.
            _serviceData.PrizeClaimed = true;

            return prize;
        }

        protected virtual void ProcessLeaderboardResponse(ServerResponseTournamentLeaderboard response)
        {
            // Goes through the property, so the refreshed remaining time lands in the trial data
            // and TimeToEnd follows it.
            RemainingTimeInSeconds = response.TournamentRemainingTimeInSeconds;
            Leaderboard = response.Leaderboard ?? new List<LeaderboardPlayer>();
        }
        #endregion
    }
}
