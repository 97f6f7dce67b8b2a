/*
 * Hovering is 0 and the default; Landing is 1.
 */
namespace BoardKings.Landmarks.UI
{
    public enum LandmarkPlaceAnimationState
    {
        Hovering,
        Landing
    }
}
