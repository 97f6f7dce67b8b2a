/*
 * View for the gacha coming soon popup; it adds no members.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupGatchaComingSoonView : PopupView
    {
    }
}
