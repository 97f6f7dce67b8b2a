/*
 * Settings data with no logic: coin, roll and gem cap ranges, small-portion multipliers, display
 * timing bounds, an inactivity time, a shuffle flag and a list of per-mood timer multipliers.
 */
using System;
using System.Collections.Generic;
using BoardKings.PopulationMoral;

namespace BoardKings.LoginSettings
{
    /// <summary>
    /// Pairs one PopulationMoralType with a float multiplier, and is marked Serializable.
    /// </summary>
    [Serializable]
    public class MoodTimerMultiplier
    {
	    public PopulationMoralType MoralType { get; set; }
		public float Multiplier { get; set; }
    }

    public class BunniesVisualSettings
	{
		/// <summary>
		/// A double, while the coin caps below are longs.
		/// </summary>
		public double CoinsCapIncrease { get; set; }
		public long CoinsCapMinimum { get; set; }
		public long CoinsCapMaximum { get; set; }
		public int RollsCapMinimum { get; set; }
		public int RollsCapMaximum { get; set; }
		public int GemsCapMinimum { get; set; }
		public int GemsCapMaximum { get; set; }
		public float SmallEndAtPrecentage { get; set; }
		public float CoinsMaximumMinimumRatio { get; set; }
		public int SmallPortionsTimerMultiplier { get; set; }
		public float CoinsSmallPortionsMultiplier { get; set; }
		public float RollsSmallPortionsMultiplier { get; set; }
		public float GemsSmallPortionsMultiplier { get; set; }
		public float MinTimeToShowResourcesInSeconds { get; set; }
		public float MaxTimeToShowResourcesInSeconds { get; set; }
		public float TimeToSetUserAsInactive { get; set; }
		/// <summary>
		/// Shares its name with the MoodTimerMultiplier type. Nothing here stops two entries having
		/// the same MoralType.
		/// </summary>
		public List<MoodTimerMultiplier> MoodTimerMultiplier { get; set; }

	    public bool IsNeedShuffle { get; set; }
    }
}
