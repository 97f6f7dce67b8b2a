/*
 * Buy is 0 and the default button type.
 */
namespace BoardKings.Landmarks.UI
{
    public enum LandmarkCardButtonType
    {
        Buy,
        Place,
        Placed,
        Revert
    }
}
