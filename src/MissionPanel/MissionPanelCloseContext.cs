/*
 * Describes how the mission panel is closed: which bottom view opens next, and whether hiding
 * skips animation.
 */
using BoardKings.GUI.BottomPanel;

namespace BoardKings.MissionPanel
{
    public class MissionPanelCloseContext
    {
        public BottomPanelViewType OpenedView { get; set; }

        public bool Immediate { get; set; }
    }
}
