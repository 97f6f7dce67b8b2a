/*
 * Badge view with an inspector flag that decides whether the news badge also counts friend
 * requests and prizes.
 */
using BoardKings.GUI.Base;
using UnityEngine;

namespace BoardKings.GUI.News
{
    public class NewsBadgeView : BaseBadgeView
    {
        [SerializeField] private bool _showFriendNotifications;

        public bool ShowFriendNotifications
        {
            get { return _showFriendNotifications; }
        }
    }
}
