/*
 * Keeps analytics tallies for one travel, reset on construction: rolls, earnings, jail visits,
 * piggy bank results, per-event tournament points and attack outcomes. Attack outcomes arrive
 * through ApplyMingleTypeLand, which maps the landed tile type to an attack kind via
 * AnalyticsUtils and raises the matching total and, for landmarks, the matching landmark total.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using UnityEngine;

namespace BoardKings.Analytics
{
	public class BKTravelStatistics
	{

		public BKTravelStatistics()
		{
			Reset();
		}

		/// <summary>
		/// Local wall-clock time from DateTime.Now, unlike the session statistics' unscaled game
		/// time.
		/// </summary>
		public DateTime StartTime { get; private set; }

		public int TotalRolls { get; private set; }

		public BKResource TotalEarned { get; private set; }

		public bool EnteredJail { get; set; }

		public int JailedAmount { get; private set; }

		public BKResource GemsPaidInJail { get; set; }

		/// <summary>
		/// Derived on each read from the three outcome counters, so it needs no resetting of its
		/// own.
		/// </summary>
		public int TotalAttacks
		{
			get
			{
				return TotalOccupied + TotalDestroyed + TotalDamaged;
			}
		}
		
		public int TotalOccupied { get; private set; }

		public int TotalDestroyed { get; private set; }

		public int TotalDamaged { get; private set; }

		/// <summary>
		/// Null until ApplyPiggyBankPercent runs, so an absent score differs from a score of 0.
		/// </summary>
		public int? PiggyBankScore { get; private set; }

		public BKResource? PiggyBankGain { get; private set; }

		public int BonusPercentages { get; set; }

		public int TotalLandmarksOwned { get; set; }

		public int TotalLandmarksDestroyed { get; set; }

		public int TotalLandmarksDamaged { get; set; }
		
		public Dictionary<string, int> TournamentPointsDistribution { get; private set; }

		public void IncrementRolls()
		{
			TotalRolls++;
		}

		public void AddEarnings(BKResource gains)
		{
			TotalEarned += gains;
		}

		public void IncrementJailedAmount()
		{
			JailedAmount++;
		}

		/// <summary>
		/// Turns a fraction into a whole percentage rounded down, e.g. 0.756 gives 75.
		/// </summary>
		public void ApplyPiggyBankPercent(float hitPercent)
		{
			PiggyBankScore = Mathf.FloorToInt(hitPercent*100f);
		}

		public void ApplyPiggyBankGains(BKResource gains)
		{
			PiggyBankGain = gains;
		}
		
		public void AddTournamentPoints(string eventName, int points)
		{
			if (!TournamentPointsDistribution.ContainsKey(eventName))
			{
				TournamentPointsDistribution.Add(eventName, 0);
			}
			TournamentPointsDistribution[eventName] += points;
		}

		public void ApplyMingleTypeLand (MingleTileType? mingleTileType, bool isLandmark)
		{
			var attackType = AnalyticsUtils.GetAttackType(mingleTileType);
			
			// Landing on a tile with no attack kind changes no counter.
			if (attackType == AttackType.None)
			{
				return;
			}
			
			switch (attackType)
			{
				case AttackType.Damage:
					TotalDamaged++;
					if (isLandmark)
					{
						TotalLandmarksDamaged++;
					}
					break;
				case AttackType.Destroy:
					TotalDestroyed++;
					if (isLandmark)
					{
						TotalLandmarksDestroyed++;
					}
					break;
				case AttackType.Occupy:
					TotalOccupied++;
					if (isLandmark)
					{
						TotalLandmarksOwned++;
					}
					break;
				// Any other attack kind is only logged as a warning and counts nothing.
				default:
					MideRel.Logs.JalsaVio.Log(string.Format("Unsupported analytics attack type {0}", attackType), MideRel.Logs.LogLevelType.Warn);
					break;
			}
		}

		/// <summary>
		/// EnteredJail and BonusPercentages are not assigned here and keep their values across a
		/// Reset.
		/// </summary>
		public void Reset()
		{
			ResetStartTime();
			TotalRolls = 0;
			TotalEarned = BKResource.Zero;
			JailedAmount = 0;
			GemsPaidInJail = BKResource.Zero;
			TotalOccupied = 0;
			TotalDamaged = 0;
			TotalDestroyed = 0;
			PiggyBankScore = null;
			PiggyBankGain = null;
			TotalLandmarksDestroyed = 0;
			TotalLandmarksDamaged = 0;
			TotalLandmarksOwned = 0;
			TournamentPointsDistribution = new Dictionary<string, int>();
		}

		public void ResetStartTime()
		{
			StartTime = DateTime.Now;
		}
	}
}
