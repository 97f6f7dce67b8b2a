/*
 * Holds the mayor mission, a tip text and a flag for showing it.
 */
namespace BoardKings.MissionPanel
{
    public class MayorData
    {
        public BasicMissionData MayorMission;
        public bool ShouldShowTip;
        public string MayorTip;
    }
}
