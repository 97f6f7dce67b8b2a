/*
 * Shows a remote player's sign at a train station. UpdateTitle fills in the name, score and a
 * shortened resource count, and hooks up a profile picture loader that sets the avatar whenever a
 * sprite arrives. PlaceForTrainStation moves the sign so that its station pivot lands on a rail
 * position and resets the tweened child. AnimateOut plays the move tween and runs a stored
 * callback when the tween completes.
 */
using System;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.JellyTween;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.TrainSystem
{
    public class TrainStationMinglePlayerSign : MonoBehaviour
    {
        private const string TITLE_FORMAT = "{0}";
        /// <summary>
        /// The standard "N0" format adds group separators and no decimals, so 1234567 shows as
        /// 1,234,567 under an English culture.
        /// </summary>
        private const string NUMBER_WITH_COMMAS_FORMAT = "N0";

        [SerializeField][Tooltip("A child transform indicating where to position the nora ui relative to the train station of the remote board")]
        private Transform _trainStationPivot = null;
        [SerializeField] private Text _userBoardTitle = null;
        [SerializeField] private Text _scoreLabel = null;
        [SerializeField] private Text _carrotsText = null;
        [SerializeField] private Image _avatarImage = null;
        [SerializeField] private MoveTween _moveTween = null;

        private Action _onTweenEnd = null;
        private IProfilePictureLoader _profilePictureLoader = null;

        public void UpdateTitle(MinglePlayer ownerData, IProfilePictureProvider profilePictureProvider)
        {
            // The previous loader's callback is cleared first, so a loader still working for an
            // earlier player no longer has this sign's ApplySprite as its callback.
            if (_profilePictureLoader != null)
            {
                _profilePictureLoader.UpdateSprite = null;
            }
            IProfilePictureLoader loader = profilePictureProvider.GetProfilePictureLoader(ownerData);
            loader.UpdateSprite = ApplySprite;
            _profilePictureLoader = loader;

            _userBoardTitle.text = string.Format(TITLE_FORMAT, ownerData.Name);
            _scoreLabel.text = ownerData.Score.ToString(NUMBER_WITH_COMMAS_FORMAT);
            _carrotsText.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(ownerData.Resources.Keys);
        }

        private void ApplySprite(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }

        public void ShowHidePanel(bool show)
        {
            gameObject.SetActive(show);
        }

        public void PlaceForTrainStation(Vector3 trainStationRailWorldPosition)
        {
            // Gives the offset from the pivot to the sign; a sign at (0,5,0) with its pivot at
            // (1,0,0) gives (-1,5,0), so a rail at (10,0,0) moves the sign to (9,5,0) and the
            // pivot onto the rail.
            Vector3 trainStationPivotRelativeToUI = WorldPosition - _trainStationPivot.position;
            WorldPosition = trainStationRailWorldPosition + trainStationPivotRelativeToUI;

            _moveTween.transform.localPosition = Vector3.zero;
        }

        public void AnimateOut(Action onEnd)
        {
            _onTweenEnd = onEnd;

            _moveTween.OnTweenComplete = OnTweenEnd;
            _moveTween.enabled = true;
            _moveTween.Play();
        }

        protected Vector3 WorldPosition
        {
            get
            {
                return transform.position;
            }
            set
            {
                transform.position = value;
            }
        }

        private void OnTweenEnd()
        {
            _onTweenEnd.SafeInvoke();
            // Cleared after the callback runs, so a later completion of the tween no longer calls
            // back into this sign.
            _moveTween.OnTweenComplete = null;
        }
    }
}
