/*
 * Player profile view on the steal building that also shows the player's name.
 */
using BoardKings.GUI.Base;
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Steal
{
    public class StealBuildingView : Player3DProfileView
    {
        [SerializeField]
        private Text _nameText;

        public StealBuildingView()
        {
        }

        public void UpdateView(MinglePlayer targetPlayer, IProfilePictureProvider profilePictureProvider)
        {
            // The base setup gets the player and the picture provider, and the last two arguments
            // are passed as null.
            SetupView(targetPlayer, profilePictureProvider, null, null);
            _nameText.text = targetPlayer.Name;
        }
    }
}
