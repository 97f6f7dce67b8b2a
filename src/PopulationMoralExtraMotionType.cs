/// <summary>
/// Two crowd motions; Cheer is explicitly 0 and Depressed implicitly 1.
/// </summary>
public enum PopulationMoralExtraMotionType
{
    Cheer = 0,
    Depressed,
}
