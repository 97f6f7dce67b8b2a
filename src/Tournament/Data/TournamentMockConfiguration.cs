/*
 * Plain settable values with no checks or defaults except TrialActions. The mock setup reads them
 * to describe a tournament's activity, score, end times in seconds, leaderboard standing, and
 * whether completed or future tournaments are sent.
 */
using System;
using System.Collections.Generic;
using BoardKings.Tutorial;

namespace BoardKings.Tournament.Data
{
	/// <summary>
	/// Test settings that describe a fake tournament state, its timings and its leaderboard position.
	/// </summary>
	[Serializable]
	public class TournamentMockConfiguration
	{
		public TournamentMockConfiguration()
		{
			// Created here so that a new configuration starts with an empty, non-null action list.
			TrialActions = new List<MockConfiguration.MockTrialActions>();
		}

		public bool TournamentActive { get; set; }

		public long TournamentScore { get; set; }

		public int TournamentMinimumScore { get; set; }

		public string TournamentDescription { get; set; }

		public int TournamentEventEndInSeconds { get; set; }

		public int TournamentEventEndOnLeaderboardRefreshInSeconds { get; set; }

		public int TimeTillEndToShowTimerBarInSeconds { get; set; }

		public bool InTournamentLeaderboard { get; set; }

		public int PositionInLeaderboard { get; set; }

		public bool SendComletedTournament { get; set; }

		public bool CompleteTournamentPrizeClaimed { get; set; }

		public bool SendFutureTournament { get; set; }

		public List<MockConfiguration.MockTrialActions> TrialActions { get; set; }
	}
}
