/*
 * Shows the rewarded card face in front of the camera, then waits for either a three-second
 * timeout or an overlay click before hiding the god rays and releasing the command with the card
 * data. The reveal promise gates both exits: clicks are ignored until it resolves, and the timeout
 * is scheduled only then. Without card data, it logs an error, resets the video card and releases
 * at once.
 */
using BoardKings.Cards;
using BoardKings.Cards.Deck;
using BoardKings.Cards.Signals;
using BoardKings.Utils.DelayDispatch;
using RSG;
using UnityEngine;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceRevealRewardCardCommand : BaseCameraAccessingRewardVideoSequenceCommand
    {
        #region Constants

        private const float CARD_DISPLAY_TIMEOUT = 3f;

        private const float CARD_DISPLAY_DISTANCE_FROM_CAMERA = 4.5f;

        #endregion

        #region Subclasses and internal types

        #endregion

        #region Events and delegates

        #endregion

        #region Injects

        [Inject] public HideCardGodRaysEffectSignal HideCardGodRaysEffectSignal { get; set; }
        [Inject] public ShowCardGodRaysEffectSignal ShowCardGodRaysEffectSignal { get; set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public IBKCardDeckService BKCardDeckService { get; private set; }
        [Inject] public CardData ParamRewardCardData { get; private set; }

        #endregion

        #region Inspector referenced fields

        #endregion
        #region Other fields
        
        /// <summary>
        /// Token of the scheduled timeout, kept so an overlay click can cancel it.
        /// </summary>
        private string _timeoutToken;

        private bool _allowCardDismiss;

        #endregion

        #region BaseCommand overrides

        public override void RetainedExecute()
        {
            // Cleared at the start of each run, so clicks during the reveal animation do nothing.
            _allowCardDismiss = false;

            if (ParamRewardCardData == null)
            {
                Logger.Log("No card data to display", MideRel.Logs.LogLevelType.Error);

                BKCardDeckService.ResetVideoCard();

                // Releases even on this path, passing the null data on.
                ReleaseWithParameters(ParamRewardCardData);

                return;
            }

            Vector3 cameraPosition = GetCameraPosition();
            Vector3 cameraUp = GetCameraUp();
            Vector3 cameraForward = GetCameraForward();

            // With the camera at the origin facing +Z, the card goes to (0, 0, 4.5).
            Vector3 targetPosition = cameraPosition + cameraForward * CARD_DISPLAY_DISTANCE_FROM_CAMERA;
            // The card's forward points along the camera's view, the reverse of the rotation used
            // when the card is drawn.
            Quaternion targetRotation = Quaternion.LookRotation(cameraForward, cameraUp);

            IPromise animationPromise = BKCardDeckService.RevealDrawnVideoCard(ParamRewardCardData, targetPosition, targetRotation);
            animationPromise.Then(() =>
            {
                OnCardRevealed();
            });
        }

        #endregion

        #region Public methods

        #endregion

        #region Unity methods

        #endregion

        #region Private methods

        private void OnCardRevealed()
        {
            _allowCardDismiss = true;

            ShowCardGodRaysEffectSignal.Dispatch();

            BKCardDeckService.PlayVideoCardFloatingAnimation();

            // Scheduled only after the reveal, so the three seconds count from the moment the card
            // is fully shown.
            _timeoutToken = DelayedDispatcher.Dispatch(OnCardDisplayTimeout, CARD_DISPLAY_TIMEOUT);
        }

        private void OnCardDisplayTimeout()
        {
            CompleteCommand();
        }

        private void CompleteCommand()
        {
            HideCardGodRaysEffectSignal.Dispatch();

            ReleaseWithParameters(ParamRewardCardData);
        }

        protected override void OnOverlayClick()
        {
            if (!_allowCardDismiss)
            {
                return;
            }

            // Cancelling keeps the timeout from completing the command a second time.
            DelayedDispatcher.Cancel(_timeoutToken);

            CompleteCommand();
        }

        #endregion

        #region Private classes

        #endregion
    }
}
