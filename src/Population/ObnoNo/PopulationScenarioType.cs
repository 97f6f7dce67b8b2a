/*
 * Behaviour scenarios for population members, such as running away, gathering, party and standing
 * in line.
 */
namespace BoardKings.Population.ObnoNo
{
    public enum PopulationScenarioType
    {
        Basic,
        ScenarioRunAwayFromPoint,
        RunAwayFromTransform,
        Gather,
        Party,
        TaskFollowTransformForTime,
        StandInLine,
        ScenarioBuildingUpgrade,
        Revenge
    }
}
