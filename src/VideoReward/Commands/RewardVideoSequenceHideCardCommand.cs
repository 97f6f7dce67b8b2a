/*
 * Card-hiding step of the reward video sequence: it plays the deck service's hiding animation,
 * then resets the video card and releases the command with the injected reward card data.
 */
using BoardKings.Cards;
using BoardKings.Cards.Deck;
using RSG;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceHideCardCommand : BaseRewardVideoSequenceCommand
    {
        #region Constants

        private const float CARD_DISPLAY_TIMEOUT = 3f;
        private const float CARD_DISPLAY_DISTANCE_FROM_CAMERA = 4.0f;

        #endregion

        #region Subclasses and internal types

        #endregion

        #region Events and delegates

        #endregion

        #region Injects

        [Inject]
        public IBKCardDeckService BKCardDeckService { get; private set; }

        [Inject]
        public CardData ParamRewardCardData { get; private set; }

        #endregion

        #region Inspector referenced fields

        #endregion
        #region Other fields

        #endregion

        #region BaseCommand overrides

        /// <summary>
        /// The command stays retained until the hiding promise resolves; release happens only in
        /// OnCardHidden.
        /// </summary>
        public override void RetainedExecute()
        {
            BKCardDeckService.PlayVideoCardHidingAnimation().Then(() =>
                {
                    OnCardHidden();
                });
        }

        #endregion

        #region Public methods

        #endregion

        #region Unity methods

        #endregion

        #region Private methods

        private void OnCardHidden()
        {
            // Resetting comes before release, so later steps start with the video card already
            // reset.
            BKCardDeckService.ResetVideoCard();

            ReleaseWithParameters(ParamRewardCardData);
        }

        #endregion

        #region Private classes

        #endregion
    }
}
