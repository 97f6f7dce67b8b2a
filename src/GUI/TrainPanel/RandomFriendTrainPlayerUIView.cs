/*
 * Extends the train player button with a bonus icon and a buddies variant used when no player is
 * given. SetupView runs the base setup, then either turns the button into the BUDDIES/INVITE entry
 * or adds the quest-item and bonus indicators, recolouring offline bonus players. A click on the
 * buddies entry calls the action passed to Initialize instead of dispatching the player signal.
 */
using System;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.GUI.Base;

namespace BoardKings.GUI.TrainPanel
{
	public class RandomFriendTrainPlayerUIView : TrainBasePlayerUIView
    {
		private const string BUDDIES_TEXT = "BUDDIES";
		private const string INVITE_TEXT = "INVITE";
        
		[SerializeField]
		private Color _mingleBonusColor;
        
        [SerializeField]
        private GameObject _scoreIcon;

		[SerializeField]
		private GameObject _mingleBonusIcon;

		[SerializeField]
		private GameObject _buddiesIcon;

		[SerializeField]
		private Color _buddiesButtonColor;

		private Action _showMoreAction;

		public void Initialize(Action showMoreAction)
		{
			_showMoreAction = showMoreAction;
		}

		/// <summary>
		/// Hides the base's non-virtual SetupView, so a call made through a TrainBasePlayerUIView
		/// reference runs only the base version and skips the steps below.
		/// </summary>
		public void SetupView(BasePlayer player,TravelType contexTravelType,IProfilePictureProvider profilePictureProvider, bool isFriend, bool isSuggested)
        {
            base.SetupView(player, contexTravelType,profilePictureProvider, isFriend , isSuggested);
            GameObjectUtils.SafeSetActive(_mingleBonusIcon, false);
			GameObjectUtils.SafeSetActive(_buddiesIcon, false);

			// A null player is the buddies entry: labels, colours and icons are replaced, and the
			// player indicators are skipped.
			if (player == null) 
			{
				PopulateBuddiesButton ();
				return;
			}

			GameObjectUtils.SafeSetActive (_layoutQuestItemIcon, player.HasQuestItem);
			GameObjectUtils.SafeSetActive (_mingleBonusIcon, player.IsBonusReward);

            // Online players keep the online colours set by the base; only offline bonus players
            // get the bonus colours.
            if (!player.IsOnline && player.IsBonusReward)
			{
				_profileName.color = _specialTextColor;
				_buttonBackground.color = _mingleBonusColor;
			}
        }

		private void PopulateBuddiesButton()
		{
			_profileName.text = BUDDIES_TEXT;
			_profileName.color = _specialTextColor;
			_buttonBackground.color = _buddiesButtonColor;
			_scoreAmount.text = INVITE_TEXT;
			GameObjectUtils.SafeSetActive(_buddiesIcon, true);
			GameObjectUtils.SafeSetActive(_profileImage.gameObject, false);
            GameObjectUtils.SafeSetActive(_scoreIcon, false);
        }

        public override void Reset()
        {
            base.Reset();
            // Turned back on because PopulateBuddiesButton hides it, and the base Reset does not
            // restore it.
            _scoreIcon.SetActive(true);
            GameObjectUtils.SafeSetActive(_buddiesIcon, false);
        }

		public override void OnClick ()
		{
			// With no player the button is the buddies entry, so it runs the show-more action
			// instead of dispatching.
			if(_player == null)
			{
				_showMoreAction.SafeInvoke();
				return;
			}
			base.OnClick ();
		}
    }
}
