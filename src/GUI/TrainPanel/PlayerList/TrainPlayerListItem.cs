/*
 * Renders one row of the travel list and turns a click on it into a dispatched click signal.
 * ApplyData fills the row from a TrainListItemData. Non-player rows show only the social-connect
 * or invite button. Player rows show the name, either the score or a revenge countdown, and the
 * online, bonus and rounds indicators, and they take their picture from the loader's callback. The
 * countdown is driven by a timer from the injected ITimerRunner, and ClearData stops it and
 * unhooks the picture callback before the pooled row is used again. OnClickButtonCallback reads
 * the data stored by ApplyData, so it only dispatches between ApplyData and ClearData.
 */
using System;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    /// <summary>
    /// Implements IDynamicListItem so TrainPlayerListProvider can take instances from its FastPool,
    /// fill them with ApplyData and hand them back after ClearData.
    /// </summary>
    public class TrainPlayerListItem : MonoBehaviour, IDynamicListItem
    {
        private const string ERROR_TEXT_NO_DATA = "List item has no data assigned!";
        private const string REVENGE_TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";
        private const string INVITE_FRIEND_TEXT = "INVITE A BUDDY";
        private const string FACEBOOK_CONNECT_TEXT = "PLAY WITH FRIENDS";

        [SerializeField]
        private Image _profileImage;

        [SerializeField]
        private GameObject _profileImageContainer;

        [SerializeField]
        private GameObject _facebookImageContainer;

        [SerializeField]
        private GameObject _inviteImageContainer;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _scoreText;

        [SerializeField]
        private GameObject _scoreContainer;

        [SerializeField]
        private GameObject _mingleBonusIcon;

        [SerializeField]
        private GameObject _mingleBonusButton;

        [SerializeField]
        private GameObject _doubleRoundsIcon;

        [SerializeField]
        private Text _doubleRoundsIconText;

        [SerializeField]
        private GameObject _doubleRoundsBonusIcon;

        [SerializeField]
        private Text _doubleRoundsBonusIconText;

        [SerializeField]
        private GameObject _mingleOnlineButton;

        [SerializeField]
        private GameObject _badBloodBonusIcon;

        [SerializeField]
        private GameObject _badBloodTimer;

        [SerializeField]
        private GameObject _badBloodStartText;

        [SerializeField]
        private Text _badBloodTimerText;

        [SerializeField]
        private GameObject _regularButton;

        [SerializeField]
        private GameObject _facebookButton;

        [SerializeField]
        private GameObject _inviteButton;

        private RectTransform _cachedRectTransform;

        private TrainListItemData _currentData;

        private ITimerRunner _timeRunner;
        private IServerTimeTranslator _timeTranslator;

        private External.Facebook.IBKFacebookService _bkFacebookService;

        private Timer _tickerTimer;

        /// <summary>
        /// End of the revenge window, in the units IServerTimeTranslator compares against server
        /// time; SetBadBloodBonus sets it and each UpdateTimer call reads it.
        /// </summary>
        private long _revengeTimeEndTimeStamp;
        /// <summary>
        /// Seconds added to the current time to build a revenge end time on click when the revenge
        /// player has none yet.
        /// </summary>
        private long _initialPortalTimerSeconds;

        public RectTransform RectTransform
        {
            get
            {
                // Cached on first access; the provider uses it to hand the item back to the pool
                // in DisposeItem.
                if (_cachedRectTransform == null)
                {
                    _cachedRectTransform = GetComponent<RectTransform>();
                }

                return _cachedRectTransform;
            }
        }

        /// <summary>
        /// Set by the provider once it has divided the scale by the golden aspect ratio, so a
        /// pooled item is not shrunk again when it is reused.
        /// </summary>
        public bool DidRescale { get; set; }

        public void OnListItemClick()
        {
        }

        public void ApplyData(TrainListItemData data, ITimerRunner timerRunner, IServerTimeTranslator timeTranslator, long initialPortalTimerSeconds)
        {
            // Stored before the type check so that ClearData and OnClickButtonCallback also see
            // data on non-player rows.
            _currentData = data;

            if (data.ItemType != TrainListItemType.Player)
            {
                SetUpNonPlayerListItem(data.ItemType);
                return;
            }

            // Re-enables the picture, regular button and score that an earlier non-player use of
            // this pooled row may have hidden. Later steps may hide the score or the regular
            // button again.
            SetPlayerButton(true);

            _nameText.text = _currentData.Player.Name;

            // Timer dependencies are stored only for player rows, because only player rows can
            // start a countdown.
            _timeRunner = timerRunner;
            _timeTranslator = timeTranslator;
            _initialPortalTimerSeconds = initialPortalTimerSeconds;

            // Runs after SetPlayerButton, so its own choice for _regularButton (off when online or
            // bonus) overrides the true set just above.
            SetMingleBonus(data.Player.IsOnline, data.Player.Rounds, data.Player.IsBonusReward);

            // Friends show their score and no bad-blood state. Non-friends hide the score, and
            // only RevengeListMinglePlayerEntry players get the bad-blood icon, with a countdown
            // when they have an end time and the start text when they do not.
            if (_currentData.IsFriend)
            {
                GameObjectUtils.SafeSetActive(_scoreContainer, true);
                _scoreText.text = _currentData.Player.Score.ToString();
                SetBadBloodBonus(false);
            }
            else
            {
                GameObjectUtils.SafeSetActive(_scoreContainer, false);
                RevengeListMinglePlayerEntry minglePlayer = data.Player as RevengeListMinglePlayerEntry;

                if (minglePlayer != null)
                {
                    SetBadBloodBonus(true, minglePlayer.RevengeTimeEndTimeStamp);
                }
            }

            if (_currentData.ProfilePictureLoader != null)
            {
                // The loader may push a sprite after this method returns. ClearData nulls this
                // callback so a recycled row does not receive the previous player's picture.
                _currentData.ProfilePictureLoader.UpdateSprite = (sprite) => { _profileImage.sprite = sprite; };
            }
        }

        private void SetUpNonPlayerListItem(TrainListItemType itemType)
        {
            // Turns off every player-only indicator, so a row that last showed a player carries
            // none of them.
            SetMingleBonus(false, 0, false);
            SetBadBloodBonus(false);
            SetPlayerButton(false);
            SetFacebookButton(itemType == TrainListItemType.Facebook);
            SetInviteButton(itemType == TrainListItemType.Invite);

            // Any type other than Facebook gets INVITE_FRIEND_TEXT.
            string displayText = itemType == TrainListItemType.Facebook ? FACEBOOK_CONNECT_TEXT : INVITE_FRIEND_TEXT;
            _nameText.text = displayText;
        }

        public void ClearData()
        {
            // Stopped first so the countdown callback no longer writes into this row once it is
            // reused.
            if (_tickerTimer != null)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
            }

            if (_currentData.ProfilePictureLoader != null)
            {
                _currentData.ProfilePictureLoader.UpdateSprite = null;
            }

            // Restores the player layout defaults. SetMingleBonus(false, 0, false) below keeps
            // _regularButton on, because that row is neither online nor bonus.
            GameObjectUtils.SafeSetActive(_profileImageContainer, true);
            GameObjectUtils.SafeSetActive(_regularButton, true);

            _nameText.text = string.Empty;
            _scoreText.text = string.Empty;
            _profileImage.sprite = null;
            // With the data cleared, a click logs ERROR_TEXT_NO_DATA and dispatches nothing until
            // the next ApplyData.
            _currentData = null;

            SetMingleBonus(false, 0, false);
            SetBadBloodBonus(false);
            SetFacebookButton(false);
            SetInviteButton(false);
        }

        private void SetPlayerButton(bool show)
        {
            GameObjectUtils.SafeSetActive(_profileImageContainer, show);
            GameObjectUtils.SafeSetActive(_regularButton, show);
            GameObjectUtils.SafeSetActive(_scoreContainer, show);
        }

        /// <summary>
        /// Example: online, 3 rounds, bonus shows the online button and the bonus rounds icon
        /// reading "3", and hides the bonus button, the plain bonus icon and the regular button.
        /// Offline, 1 round, bonus shows only the bonus button and the plain bonus icon.
        /// </summary>
        private void SetMingleBonus(bool isOnline, int rounds, bool hasBonus)
        {
            GameObjectUtils.SafeSetActive(_mingleOnlineButton, isOnline);

            bool hasMoreThanOneRound = rounds > 1;
            GameObjectUtils.SafeSetActive(_doubleRoundsIcon, hasMoreThanOneRound && !hasBonus);
            GameObjectUtils.SafeSetActive(_doubleRoundsBonusIcon, hasMoreThanOneRound && hasBonus);

            // Both texts are written even when both rounds icons are hidden.
            string roundsText = rounds.ToString();
            _doubleRoundsBonusIconText.text = roundsText;
            _doubleRoundsIconText.text = roundsText;

            GameObjectUtils.SafeSetActive(_mingleBonusButton, hasBonus && !isOnline);
            GameObjectUtils.SafeSetActive(_mingleBonusIcon, hasBonus && !hasMoreThanOneRound);
            GameObjectUtils.SafeSetActive(_regularButton, !isOnline && !hasBonus);
        }

        private void SetFacebookButton(bool show)
        {
            GameObjectUtils.SafeSetActive(_facebookImageContainer, show);
            GameObjectUtils.SafeSetActive(_facebookButton, show);
        }

        private void SetInviteButton(bool show)
        {
            GameObjectUtils.SafeSetActive(_inviteImageContainer, show);
            GameObjectUtils.SafeSetActive(_inviteButton, show);
        }

        /// <summary>
        /// The score container is hidden whenever bad blood is on, which overrides the earlier
        /// score toggles. With bad blood but no timestamp, the start text takes the timer's place.
        /// </summary>
        private void SetBadBloodBonus(bool hasBadBlood, long? revengeTimeEndTimeStamp = null)
        {
            GameObjectUtils.SafeSetActive(_badBloodBonusIcon, hasBadBlood);
            GameObjectUtils.SafeSetActive(_badBloodTimer, hasBadBlood && revengeTimeEndTimeStamp != null);
            GameObjectUtils.SafeSetActive(_badBloodStartText, hasBadBlood && revengeTimeEndTimeStamp == null);

            // Only a non-null timestamp stores the end time and starts the countdown.
            if (revengeTimeEndTimeStamp != null)
            {
                _revengeTimeEndTimeStamp = (long)revengeTimeEndTimeStamp;
                SetUpTimer();
            }

            GameObjectUtils.SafeSetActive(_scoreContainer, !hasBadBlood);
        }

        private void SetUpTimer()
        {
            // Assigned before the first UpdateTimer call so that an end time already in the past
            // can stop and drop this timer straight away.
            _tickerTimer = _timeRunner.FireTimer(1, (timer) =>
            {
                UpdateTimer();
            });

            UpdateTimer();
        }

        private void UpdateTimer()
        {
            // Goes negative once server time has passed the end; the countdown is then stopped and
            // dropped, and the last text shown stays on screen.
            TimeSpan remainingTimeSpan = _timeTranslator.GetTimeSpanBetweenServerTimeAndParam(_revengeTimeEndTimeStamp);

            if (remainingTimeSpan < TimeSpan.Zero)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
                return;
            }

            // Hours come from the whole TotalHours, so they can pass 24 and take three digits. For
            // example, 26 h 5 min 9 s shows as 26:05:09.
            _badBloodTimerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, (int)remainingTimeSpan.TotalHours, remainingTimeSpan.Minutes, remainingTimeSpan.Seconds);
        }

        public void OnClickButtonCallback()
        {
            // Rows between ClearData and the next ApplyData have no data, so a click on them only
            // logs an error.
            if (_currentData == null)
            {
                JalsaVio.Log(ERROR_TEXT_NO_DATA, LogLevelType.Error);
                return;
            }

            long? revengeTimeEndTimeStamp = null; ;
            RevengeListMinglePlayerEntry minglePlayer = _currentData.Player as RevengeListMinglePlayerEntry;

            // Non-friend revenge players send their existing end time, or, if they have none, the
            // current ticks plus _initialPortalTimerSeconds converted to ticks (3600 gives an end
            // one hour from now). Friends and all other rows send null.
            if (minglePlayer != null && !_currentData.IsFriend)
            {
                if (minglePlayer.RevengeTimeEndTimeStamp != null)
                {
                    revengeTimeEndTimeStamp = minglePlayer.RevengeTimeEndTimeStamp;
                }
                else
                {
                    revengeTimeEndTimeStamp = TimestampUtil.GetCurrentTimestampInTicks() + TimestampUtil.GetTicksFromSeconds(_initialPortalTimerSeconds);
                }
            }

            // IsSuggested is false for list rows; ItemType lets listeners tell player rows apart
            // from the social-connect and invite rows.
            _currentData.OnClickSignal.Dispatch(new TrainPlayerClickData { Player = _currentData.Player, TravelType = _currentData.TravelType,
                IsSuggested = false, RevengeTimeEndTimeStamp = revengeTimeEndTimeStamp, ItemType = _currentData.ItemType});
        }
    }
}
