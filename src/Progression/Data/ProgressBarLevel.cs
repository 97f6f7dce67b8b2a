/*
 * One level built by ProgressionService: its number, the score of its LevelUp entry, and the
 * entries grouped under it.
 */
using System.Collections.Generic;
using BoardKings.Progression.Communication;

namespace BoardKings.Progression.Data
{
    public class ProgressBarLevel
    {
        public int Level { get; set; }
        
        public int Score { get; set; }
        
        public List<ProgressBarEntry> RewardsInLevel { get; set; }
    }
}
