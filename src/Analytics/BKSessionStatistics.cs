/*
 * Accumulates per-session gameplay counters for analytics: callers feed events through the
 * Increment and Add methods, and the public getters are read when a session report is built. Reset
 * zeroes the roll, earning, usage, steal and landmark tallies and restarts the clock, while
 * counters it does not assign carry over. Nullable and lazily created members stay null until
 * their first Add call, which keeps "nothing recorded" apart from zero. Tournament points,
 * multiplier usage and doubles are kept as keyed tallies rather than single numbers.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Analytics
{
	public class BKSessionStatistics
	{
		public int VideoOffersCompleted { get; private set; }

		public int VideoOffersErrors { get; private set; }

		public int VideoOffersRequested { get; private set; }

		public int PoliceAmountStart { get; private set; }

		public int RollsAmountStart { get; private set; }

		/// <summary>
		/// Seconds from Unity's Time.unscaledTime when the session was last started or reset, so
		/// time-scale changes do not stretch or shrink durations measured from it.
		/// </summary>
		public float StartTime { get; private set; }

		public int TotalRollsInSession { get; private set; }

		public int TotalThrowsInSession { get; private set; }

		public int MaxMultiplierUsed { get; private set; }

		/// <summary>
		/// Sum of every AddRollsUsed value above 1; single and zero rolls are not counted here.
		/// </summary>
		public int MultiplierRollsUsed { get; private set; }

		/// <summary>
		/// Maps a rolls-used value to the rolls spent at that value, e.g. two calls with 3 give {3:
		/// 6}; a value of 0 counts as 1 per call.
		/// </summary>
		public Dictionary<int, int> MultipliersDistribution { get; private set; }

		public BKResource TotalEarned { get; private set; }

		public BKResource TotalUsed { get; private set; }

		public BKResource TotalEarnedFromPopulation { get; private set; }

		public int TotalBunnyCoinClaims { get; private set; }

		public int TotalBunnyGemClaims { get; private set; }

		public int TotalBunnyEnergyClaims { get; private set; }

		public long TotalCoinsEarnedPiggyBankPass { get; private set; }

		public long TotalCoinsEarnedPiggyBankLand { get; private set; }

		public int TotalGemsEarnedTownHallPass { get; private set; }

		public int TotalGemsEarnedTownHallLand { get; private set; }

		public int StealCount { get; private set; }

		public BKResource TotalResourcesEarnedLandmarkLand { get; private set; }

		public int TotalLandmarksBought { get; private set; }

		public int TotalLandmarksRemoved { get; private set; }

		public int TotalLandmarksUsed { get; private set; }

		/// <summary>
		/// Publicly settable and not assigned by Reset, so it keeps whatever a caller last stored.
		/// </summary>
		public int? TotalGemsUsedRefreshPolice { get; set; }
		
		/// <summary>
		/// Stays null until the first AddLayoutItems call and returns to null on Reset.
		/// </summary>
		public int? TotalBricksCollected { get; private set; }

		public long TotalCoinsEarnedInMiniGame { get; private set; }

		public int TotalGemsEarnedInMiniGame { get; private set; }

		public int TotalRollsEarnedInMiniGame { get; private set; }

		public int TotalMiniGamesInSession { get; private set; }

		public int TotalMiniGamesCompletedInSession { get; private set; }
		
		/// <summary>
		/// Null until AddDoubleRollsByMultiplier first runs, and null again after Reset.
		/// </summary>
		public Dictionary<int, int> DoublesByMultiplier { get; private set; }
		
		public Dictionary<string, int> TournamentPointsDistribution { get; private set; }

		public int TotalQuestsDone { get; private set; }

		public BKSessionStatistics(int policeCount, int rollsCount)
		{
			// Reset zeroes both starting amounts, so it has to run before they are assigned or the
			// constructor's values would be lost.
			Reset();
			PoliceAmountStart = policeCount;
			RollsAmountStart = rollsCount;
		}

		/// <summary>
		/// Counters not assigned here, such as the video offer, bunny, piggy bank, town hall and
		/// mini-game tallies, keep their values across a Reset.
		/// </summary>
		public void Reset()
		{
			StealCount = 0;
			TotalRollsInSession = 0;
			TotalThrowsInSession = 0;
			MaxMultiplierUsed = 0;
			// A new instance rather than Clear, so a dictionary read out earlier keeps its old
			// contents.
			MultipliersDistribution = new Dictionary<int, int>();
			TotalEarned = BKResource.Zero;
			PoliceAmountStart = 0;
			ResetStartTime();
			TotalUsed = BKResource.Zero;
			RollsAmountStart = 0;
			TotalResourcesEarnedLandmarkLand = BKResource.Zero;
			TotalLandmarksBought = 0;
			TotalLandmarksRemoved = 0;
			TotalLandmarksUsed = 0;
			TotalBricksCollected = null;
			DoublesByMultiplier = null;
			TournamentPointsDistribution = new Dictionary<string, int>();
		}

		public void ResetStartTime()
		{
			StartTime = Time.unscaledTime;
		}

		public void IncrementTotalCoinsEarnedPiggyBankPass(long incrementBy)
		{
			TotalCoinsEarnedPiggyBankPass += incrementBy;
		}

		public void IncrementTotalCoinsEarnedPiggyBankLand(long incrementBy)
		{
			TotalCoinsEarnedPiggyBankLand += incrementBy;
		}

		public void IncrementTotalGemsEarnedTownHallPass(int incrementBy)
		{
			TotalGemsEarnedTownHallPass += incrementBy;
		}

		public void IncrementTotalGemsEarnedTownHallLand(int incrementBy)
		{
			TotalGemsEarnedTownHallLand += incrementBy;
		}

		/// <summary>
		/// Returns the count after incrementing, e.g. 3 on the third call.
		/// </summary>
		public int IncrementVideoOffersRequested()
		{
			VideoOffersRequested++;
			return VideoOffersRequested;
		}

		public int IncrementVideoOffersErrors()
		{
			VideoOffersErrors++;
			return VideoOffersErrors;
		}

		public int IncrementVideoOffersCompleted()
		{
			VideoOffersCompleted++;
			return VideoOffersCompleted;
		}
		
		public int IncrementStealCount()
		{
			StealCount++;
			return StealCount;
		}

		/// <summary>
		/// Records one roll of rollsUsed: adds it to the session total, raises MaxMultiplierUsed on
		/// a new high, adds it to MultiplierRollsUsed when above 1, and tallies it in
		/// MultipliersDistribution.
		/// </summary>
		public void AddRollsUsed(int rollsUsed)
		{
			TotalRollsInSession += rollsUsed;
			if (rollsUsed > MaxMultiplierUsed)
			{
				MaxMultiplierUsed = rollsUsed;
			}
			if (rollsUsed > 1)
			{
				MultiplierRollsUsed += rollsUsed;
			}
			// Seed the key with 0 so the += below cannot throw KeyNotFoundException.
			if (!MultipliersDistribution.ContainsKey(rollsUsed))
			{
				MultipliersDistribution.Add(rollsUsed, 0);
			}
			// A 0 still counts as one entry, e.g. AddRollsUsed(0) twice gives {0: 2}, while
			// AddRollsUsed(4) once gives {4: 4}.
			var singleMultiplier = (rollsUsed == 0 ? 1 : rollsUsed);
			MultipliersDistribution[rollsUsed] += singleMultiplier;
		}
		
		/// <summary>
		/// Sums points per event name; a null eventName throws ArgumentNullException from the
		/// dictionary.
		/// </summary>
		public void AddTournamentPoints(string eventName, int points)
		{
			if (!TournamentPointsDistribution.ContainsKey(eventName))
			{
				TournamentPointsDistribution.Add(eventName, 0);
			}
			TournamentPointsDistribution[eventName] += points;
		}

		public void IncrementThrows()
		{
			TotalThrowsInSession++;
		}

		public void AddEarnings(BKResource earnings)
		{
			TotalEarned += earnings;
		}

		public void AddBunnyEarnings(BKResource earnings)
		{
			TotalEarnedFromPopulation += earnings;
		}

		public void AddBunnyResourcesClaims(int totalCoinClaims, int totalGemClaims, int totalEnergyClaims)
		{
			TotalBunnyCoinClaims += totalCoinClaims;
			TotalBunnyGemClaims += totalGemClaims;
			TotalBunnyEnergyClaims += totalEnergyClaims;
		}
		
		public void AddUsedResources(BKResource usedResources)
		{
			TotalUsed += usedResources;
		}

		public void AddResourcesOnLandmarkLand(BKResource usedResources)
		{
			TotalResourcesEarnedLandmarkLand += usedResources;
		}

		public void IncrementTotalLandmarksBought()
		{
			TotalLandmarksBought++;
		}

		public void IncrementTotalLandmarksRemoved()
		{
			TotalLandmarksRemoved++;
		}

		public void IncrementTotalLandmarksUsed()
		{
			TotalLandmarksUsed++;
		}

		/// <summary>
		/// Turns null into 0 first, since null + amount would stay null under lifted arithmetic.
		/// </summary>
		public void AddLayoutItems(int amount)
		{
			if (TotalBricksCollected == null)
			{
				TotalBricksCollected = 0;
			}
			TotalBricksCollected = TotalBricksCollected + amount;
		}

		/// <summary>
		/// Each call adds the multiplier to its own key, e.g. three calls with 2 give {2: 6}; the
		/// dictionary is created on first use.
		/// </summary>
		public void AddDoubleRollsByMultiplier(int multiplier)
		{
			if (DoublesByMultiplier == null)
			{
				DoublesByMultiplier = new Dictionary<int, int>();
			}
			if (DoublesByMultiplier.ContainsKey(multiplier))
			{
				DoublesByMultiplier[multiplier] += multiplier;
			}
			else
			{
				DoublesByMultiplier.Add(multiplier, multiplier);
			}
		}
		public void AddLayoutGameEarnedPrize(long totalCoinsEarned, int totalGemsEarned, int totalRollsEarned)
		{
			TotalCoinsEarnedInMiniGame += totalCoinsEarned;
			TotalGemsEarnedInMiniGame += totalGemsEarned;
			TotalRollsEarnedInMiniGame += totalRollsEarned;
		}

		/// <summary>
		/// Every call counts a mini game; only completed ones also raise the completed total.
		/// </summary>
		public void AddToTotalLayoutGames(bool completed)
		{
			TotalMiniGamesInSession ++;
			if (completed)
			{
				TotalMiniGamesCompletedInSession++;
			}
		}

		public void IncrementNumberOfCompletedQuests()
		{
			TotalQuestsDone++;
		}
	}
}
