/*
 * View for the invite-a-buddy popup; it adds no members.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupInviteABuddyView : PopupView
    {
    }
}
