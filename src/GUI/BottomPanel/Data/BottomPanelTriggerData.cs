/*
 * Payload for opening a bottom panel: which view to open, and whether to disable the landmarks
 * button.
 */
namespace BoardKings.GUI.BottomPanel.Data
{
    public class BottomPanelTriggerData
    {
        public BottomPanelViewType BottomPanelViewType { get; set; }
        public bool DisableLandmarksButton { get; set; }
    }
}
