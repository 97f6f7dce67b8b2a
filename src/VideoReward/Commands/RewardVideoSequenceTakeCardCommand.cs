/*
 * Checks that a reward video may be shown, then draws the video card and flies it in front of the
 * camera. The command fails without drawing when another player's board is shown, when a tutorial
 * is running, or when no video is available. Only a menu-triggered run with no video shows the
 * out-of-videos popup. On success, it starts the floating animation and releases once the draw
 * promise resolves.
 */
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Cards;
using BoardKings.Cards.Deck;
using BoardKings.GameCamera;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Tutorial;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceTakeCardCommand : BaseCameraAccessingRewardVideoSequenceCommand
    {
        #region Constants

        private const float CARD_DISPLAY_DISTANCE_FROM_CAMERA = 4.5f;

        #endregion

        #region Subclasses and internal types

        #endregion

        #region Events and delegates

        #endregion

        #region Injects

        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject] public IBoardModel BoardModel { get; private set; }

        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject] public ITutorialModel TutorialModel { get; private set; }

        [Inject] public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject] public IBKCardDeckService BKCardDeckService { get; private set; }

        [Inject] public RewardVideoSequenceTriggerType ParamSequenceTrigger { get; private set; }

        #endregion

        #region Inspector referenced fields

        #endregion
        #region Other fields

        #endregion

        #region BaseCommand overrides

        public override void RetainedExecute()
        {
            // The checks run in order, and the first one that fails logs a warning and ends the
            // command.
            if (!BoardModel.IsOwnBoard)
            {
                Logger.Log("No videos available during mingleplayer", LogLevelType.Warn);

                Fail();

                return;
            }

            if (TutorialModel.IsTutorialInProgress)
            {
                Logger.Log("No videos available during tutorial", LogLevelType.Warn);

                Fail();

                return;
            }

            if (!BKVideoRewardAdapter.IsVideoAvailable)
            {
                Logger.Log("No videos available", LogLevelType.Warn);

                // Other triggers fail with only the log.
                if (ParamSequenceTrigger == RewardVideoSequenceTriggerType.Menu)
                {
                    DisplayOutOfVideosPopup();
                }

                Fail();

                return;
            }

            Vector3 cameraPosition = GetCameraPosition();
            Vector3 cameraUp = GetCameraUp();
            Vector3 cameraForward = GetCameraForward();

            // With the camera at the origin facing +Z, the card goes to (0, 0, 4.5), the same spot
            // the reveal step uses.
            Vector3 targetPosition = cameraPosition + cameraForward * CARD_DISPLAY_DISTANCE_FROM_CAMERA;
            // Negating the forward makes the card's forward point back toward the camera.
            Quaternion targetRotation = Quaternion.LookRotation(-cameraForward, cameraUp);

            IPromise animationPromise = BKCardDeckService.DrawVideoCard(targetPosition, targetRotation);
            animationPromise.Then(() => { OnCardDrawn(); });
        }

        #endregion

        #region Public methods

        #endregion

        #region Unity methods

        #endregion

        #region Private methods

        private void OnCardDrawn()
        {
            BKCardDeckService.PlayVideoCardFloatingAnimation();

            // Release carries no parameters, unlike the reveal and hide steps.
            Release();
        }

        private void DisplayOutOfVideosPopup()
        {
            // The second argument is null here, where the help popup passes a priority; the
            // trigger name is set from the value that started the sequence.
            ShowPopupData popupData = new ShowPopupData(PopupType.VideoCapReached, null,
                PopupPriorityType.Critical)
            {
                TriggerName = ParamSequenceTrigger.ToString()
            };

            ShowPopupSignal.Dispatch(popupData);
        }

        #endregion

        #region Private classes

        #endregion
    }
}
