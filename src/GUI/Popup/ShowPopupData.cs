namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// What ShowPopupSignal asks the popup manager to show: the popup type, the context handed to
    /// its view, its priority and the name of what triggered it (for analytics).
    /// </summary>
    public class ShowPopupData
    {
        public PopupType PopupType { get; private set; }
        public object Context { get; private set; }
        public PopupPriorityType PopupPriority { get; private set; }
        public string TriggerName { get; set; }

        public ShowPopupData(PopupType popupType, object context = null, PopupPriorityType priorityType = PopupPriorityType.Regular)
        {
            PopupType = popupType;
            Context = context;
            PopupPriority = priorityType;
        }
    }
}
