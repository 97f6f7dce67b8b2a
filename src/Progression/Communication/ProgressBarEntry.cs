/*
 * One reward point on the progress bar: the score that reaches it, its perk type and a new-layout
 * flag.
 */
using BoardKings.LevelUp.Communication;

namespace BoardKings.Progression.Communication
{
    public class ProgressBarEntry
    {
        public int Score { get; set; }
        
        public UpgradePerkType PerkType { get; set; }
        
        public bool IsNewLayout { get; set; }
    }
}
