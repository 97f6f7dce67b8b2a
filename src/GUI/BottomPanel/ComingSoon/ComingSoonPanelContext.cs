/*
 * Open request for the coming-soon bar: which badge to show, and whether to skip the show
 * animation.
 */
namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public class ComingSoonPanelContext
    {
        public ComingSoonType ComingSoonType { get; set; }
        public bool Immediate { get; set; }
    }
}
