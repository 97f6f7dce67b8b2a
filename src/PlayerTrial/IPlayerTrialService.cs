/*
 * Exposes a player trial's id, name, timing, prizes and leaderboard. GetLeaderboard,
 * RequestLeaderboard and GetPrizeData return promises, and CollectTrialPrize returns a promise of
 * the prize. Prize tiers are looked up by position, and IsPlayerInTier tests a position against
 * one tier.
 */
using System;
using System.Collections.Generic;
using BoardKings.Player;
using RSG;
using UnityEngine;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.PlayerTrial
{
	public interface IPlayerTrialService
	{
		string TrialId { get; }
		
		string TrialName { get; }

		/// <summary>
		/// Nullable, so a prize may carry no theme id.
		/// </summary>
		byte? PrizeThemeId { get; }
		
		int RemainingTimeInSeconds { get; set; }

		long PlayerConditionScore { get; }

		string TrialDescription { get; }

		List<LeaderboardPositionPrize<GiftingValuablesType>> Prizes { get; }

		string LeaderboardId { get; }

		List<LeaderboardPlayer> Leaderboard { get; }

		TimeSpan TimeToEnd { get; }

		bool PrizeClaimed { get; }

        LeaderboardPlayer GetLeaderboardPlayerById(string publicPlayerId);

		LeaderboardPositionPrize<GiftingValuablesType> GetPrizeByPosition (int position);

		bool IsPlayerInTier (int position, LeaderboardPositionPrize<GiftingValuablesType> prizeTier);

		/// <summary>
		/// The cached parameter defaults to false.
		/// </summary>
		IPromise GetLeaderboard(bool cached = false);

		IPromise GetPrizeData ();

		IPromise<TrialPrize> CollectTrialPrize ();

		IPromise RequestLeaderboard (bool cached);
	}
}
