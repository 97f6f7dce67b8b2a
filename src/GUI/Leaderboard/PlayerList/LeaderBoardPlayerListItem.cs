/*
 * One leaderboard row, shown either as a ranked player with rank, score, name, picture and a
 * laurel for top places, or as an invite button row with its own background color. The provider
 * calls Setup when it takes a row from the pool and Reset before returning it, and the callback
 * stored in Setup runs when the invite button is clicked.
 */
namespace BoardKings.GUI.Leaderboard.PlayerList
{
    using Base;
    using MideRel.Extensions;
    using Player.Profile;
    using MideRel.UI.DynamicScrollList;
    using UnityEngine;
    using UnityEngine.UI;
    using BoardKings.Utils;
    using System;

    public class LeaderBoardPlayerListItem : BasePlayerUIView, IDynamicListItem
    {
        [SerializeField]
        private Text _scoreAmountLabel;

        [SerializeField]
        private GameObject _scoreAmountLabelContainer;

        [SerializeField]
        private Text _rankNumberLabel;

        [SerializeField]
        private GameObject _rankNumberLabelContainer;

        [SerializeField]
        private GameObject _profileContainer;

        [SerializeField]
        private GameObject _inviteImageContainer;

        [SerializeField]
        private GameObject _inviteButton;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private Color _regularBackgroundColor;

        [SerializeField]
        private Color _inviteBackgroundColor;

        [SerializeField]
        private GameObject _inviteTextContainer;

        [SerializeField]
        private GameObject[] _laurelLeafs;

        private Action _onInviteClicked;

        #region IDynamicListItem

        public RectTransform RectTransform => CachedRectTransform;

        /// <summary>
        /// listIndex is zero-based and the displayed rank is listIndex + 1. Laurel leaf i is active
        /// only when i equals listIndex, so with three leaves rows 0, 1 and 2 each show their own
        /// leaf and later rows show none; for example index 0 shows rank "1" with leaf 0.
        /// </summary>
        public void Setup(LeaderboardListItemWrapper listItem, IProfilePictureProvider profilePictureProvider, int listIndex, Action onInviteClicked)
        {
            _onInviteClicked = onInviteClicked;

            // An invite row returns before the rank, score, laurel and name are set, so it relies
            // on Reset having cleared them when the row came back to the pool.
            if (listItem.ItemType == LeaderboardListItemType.Invite)
            {
                SetUpButton(true);
                return;
            }

            Player.BasePlayer data = listItem.PlayerData;
            SetUpButton(false);

            int index = listIndex + 1;

            for (int i = 0; i < _laurelLeafs.Length; i++)
            {
                bool isActive = i == listIndex;
                _laurelLeafs[i].SetActive(isActive);
            }
            _rankNumberLabel.text = index.ToString("0");
            // The "0" format prints the score as a whole number with no group separators.
            _scoreAmountLabel.text = data.Score.ToString("0");

            SetupNameAndProfilePicture(data, profilePictureProvider);
        }

        /// <summary>
        /// Player parts and invite parts are always switched to opposite states, so a row never
        /// shows both.
        /// </summary>
        private void SetUpButton(bool isInvite)
        {
            _profileContainer.SafeSetActive(!isInvite);
            _rankNumberLabelContainer.SafeSetActive(!isInvite);
            _scoreAmountLabelContainer.SafeSetActive(!isInvite);
            _profileName.gameObject.SafeSetActive(!isInvite);

            _inviteImageContainer.SafeSetActive(isInvite);
            _inviteButton.SafeSetActive(isInvite);
            _inviteTextContainer.SafeSetActive(isInvite);

            Color color = _regularBackgroundColor;

            if (isInvite)
                color = _inviteBackgroundColor;

            _background.color = color;
        }

		public void OnListItemClick()
		{
		}

		/// <summary>
		/// Clears the per-player content and the callback, but not the player or invite layout; the
		/// next Setup call sets that again.
		/// </summary>
		public void Reset()
        {
            for (int i = 0; i < _laurelLeafs.Length; i++)
            {
                _laurelLeafs[i].SetActive(false);
            }
            _scoreAmountLabel.text = string.Empty;
            _rankNumberLabel.text = string.Empty;
            _onInviteClicked = null;

            ResetNameAndProfilePicture();
        }

        public void InviteAFriendClicked()
        {
            _onInviteClicked.SafeInvoke();
        }
        #endregion
    }
}
