/*
 * Shared base for rows in the manage-friends scroll list. It gives the list the row's
 * RectTransform and maps PlayerName and Sprite directly onto its Text and Image fields.
 */
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ManageFriends
{
    public class BaseManageFriendsListItem: MonoBehaviour, IDynamicListItem
    {
        [SerializeField] private Text _name;
        [SerializeField] private Image _image;
        
        public string PlayerName
        {
            get
            {
                return _name.text;
            }
            set
            {
                _name.text = value;
            }
        }
        
        public RectTransform RectTransform
        {
            get
            {
                // This is null if the object's transform is not a RectTransform.
                return transform as RectTransform;
            }
        }
        
        public Sprite Sprite
        {
            get 
            {
                return _image.sprite;
            }
            set
            {
                _image.sprite = value;
            }
        }
        

        /// <summary>
        /// The list interface requires this click handler; it does nothing here.
        /// </summary>
        public void OnListItemClick()
        {
            
        }
    }
}
