/*
 * Fills one player button on the train panel and dispatches the click signal for it. SetupView
 * stores the player, travel type and suggestion flag, and hides the quest, rounds and online
 * indicators. It then shows the score for friends, sets name and picture through the base class,
 * and for a non-null player sets the online and rounds state and colours. Reset clears the player
 * and restores the regular colours. OnClick needs the stored player, so it does nothing after
 * Reset.
 */
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.GUI.Base;

namespace BoardKings.GUI.TrainPanel
{
    public class TrainBasePlayerUIView : BasePlayerUIView
    {
        [SerializeField]
        protected Text _scoreAmount;

        [SerializeField]
        protected GameObject _scoreContainer;

        [SerializeField]
        protected GameObject _layoutQuestItemIcon;

        [SerializeField]
        protected Image _buttonBackground;

        [SerializeField]
        private Color _regularButtonColor;

        [SerializeField]
        private Color _onlineButtonColor;

        [SerializeField]
        private Color _regularTextColor;

        [SerializeField]
        protected Color _specialTextColor;
        
        [SerializeField]
        private GameObject _doubleRoundsIcon;

        [SerializeField]
        private Text _doubleRoundsText;

        [SerializeField]
        private GameObject _onlineTextIndication;

        protected BasePlayer _player;
        private bool _isSuggested;

        /// <summary>
        /// Filled by injection; OnClick dispatches through it.
        /// </summary>
        [Inject]
        public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }
        public TravelType TravelType { get; set; }

        public void SetupView(BasePlayer player, TravelType contexTravelType, IProfilePictureProvider profilePictureProvider, bool isFriend, bool isSuggested = false)
        {
            _player = player;
            TravelType = contexTravelType;
            _isSuggested = isSuggested;
            // Hidden first so that a null player leaves them off.
            GameObjectUtils.SafeSetActive(_layoutQuestItemIcon, false);
            GameObjectUtils.SafeSetActive(_doubleRoundsIcon, false);
            GameObjectUtils.SafeSetActive(_onlineTextIndication, false);

            if(player != null)
            {
                GameObjectUtils.SafeSetActive(_layoutQuestItemIcon, player.HasQuestItem);
            }

            // Views without a score text skip all score handling, including the container toggle.
            if (_scoreAmount != null)
            {
                bool isFriendPlayer = player != null && isFriend;
                if (isFriendPlayer)
                {
                    GameObjectUtils.SafeSetActive(_scoreContainer, true);
                    // The "0" format prints the score without decimals.
                    _scoreAmount.text = player.Score.ToString("0");
                }
                else
                {
                    GameObjectUtils.SafeSetActive(_scoreContainer, false);
                }
            }
            
            SetupNameAndProfilePicture(player, profilePictureProvider);

            // With a null player, setup stops after name and picture, leaving the online and
            // rounds indicators hidden and the colours unchanged.
            if (player == null)
                return; 

            GameObjectUtils.SafeSetActive(_onlineTextIndication, player.IsOnline);            
            // The rounds icon stays off while the quest icon shows. For example, 2 rounds with a
            // quest item shows only the quest icon.
            GameObjectUtils.SafeSetActive(_doubleRoundsIcon, player.Rounds > 1 && !player.HasQuestItem);
            _doubleRoundsText.text = player.Rounds.ToString();

			// Colours are only set here and never reverted by SetupView; Reset restores the
			// regular ones.
			if (player.IsOnline)
            {
				_profileName.color = _specialTextColor;
				_buttonBackground.color = _onlineButtonColor;
            }
        }

        public virtual void Reset()
        {
            _player = null;                
            ResetNameAndProfilePicture();
            _buttonBackground.color = _regularButtonColor;
            _profileName.color = _regularTextColor;
        }

        public virtual void OnClick()
        {
            if (_player == null)
                return;
            
			// Always sends ItemType Player and no revenge end time, unlike list rows.
			TrainUIPlayerButtonClickedSignal.Dispatch(new TrainPlayerClickData {Player = _player, TravelType = TravelType, IsSuggested = _isSuggested, ItemType = TrainListItemType.Player });
        }
    }
}
