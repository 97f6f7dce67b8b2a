/*
 * Friend row that adds a delete (X) button and a Facebook badge, each shown or hidden by
 * activating its object. It relays row clicks and delete clicks as signals for the list to handle.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.ManageFriends
{
    public class FriendListItem: BaseManageFriendsListItem
    {
        [SerializeField] private GameObject _xButton;
        [SerializeField] private GameObject _fbIcon;

        /// <summary>
        /// The list adds listeners to both signals when it builds the row and removes them all when
        /// it disposes of the row.
        /// </summary>
        public readonly Signal DeleteClickedSignal = new Signal();
        public readonly Signal FriendItemClickedSignal = new Signal();

        public void OnDeleteClicked()
        {
            DeleteClickedSignal.Dispatch();
        }

        public bool FacebookIconVisible
        {
            get
            {
                return _fbIcon.activeSelf;
            }
            set
            {
                _fbIcon.SetActive(value);
            }
        }

        public bool XButtonVisible
        {
            get 
            {
                return _xButton.activeSelf;
            }
            set
            {
                _xButton.SetActive(value);
            }
        }

        public void OnItemClicked()
        {
            FriendItemClickedSignal.Dispatch();
        }
    }
}
