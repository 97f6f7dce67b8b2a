/*
 * Serializable settings for one mocked challenge: its type and popups, whether it is active, score
 * and minimum score, description, end times, when to show the timer bar, leaderboard standing and
 * a list of mocked trial actions.
 */
using System;
using System.Collections.Generic;
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.LoginSettings;
using static BoardKings.Tutorial.MockConfiguration;

namespace BoardKings.Challenge.Mock
{
	[Serializable]
	public class ChallengeMockConfiguration
	{
		public TrialTypes ChallengeType { get; set; }

		public PromotionPopupData StartPopup { get; set; }
		public PromotionPopupData EndPopup { get; set; }

		public bool ChallengeActive { get; set; }

		public long ChallengeScore { get; set; }

		public int ChallengeMinimumScore { get; set; }

		public string ChallengeDescription { get; set; }

		public int ChallengeEventEndInSeconds { get; set; }

		public int ChallengeEventEndOnLeaderboardRefreshInSeconds { get; set; }

		public int TimeTillEndToShowTimerBarInSeconds { get; set; }

		public bool InChallengeLeaderboard { get; set; }

		public int PositionInLeaderboard { get; set; }

		public List<MockTrialActions> TrialActions { get; set; }
	}
}
