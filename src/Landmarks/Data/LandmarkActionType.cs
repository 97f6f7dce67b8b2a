/*
 * Build is 0 and the default; Revert is 1.
 */
namespace BoardKings.Landmarks.Data
{
    public enum LandmarkActionType
    {
        Build,
        Revert
    }
}
