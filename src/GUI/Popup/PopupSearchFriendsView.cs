namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Plain view; all behaviour for this popup lives in PopupSearchFriendsMediator.
    /// </summary>
    public class PopupSearchFriendsView : PopupView
    {
    }
}
