/*
 * Features that can show a coming-soon state: gatcha and landmarks.
 */
namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public enum ComingSoonType
    {
        Gatcha,
        Landmarks,
    }
}
