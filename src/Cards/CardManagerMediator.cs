/*
 * Decides when a shown card is activated. On StartCardFlowSignal, it plays a sound, stores the
 * response, passes the card to the view, pushes an invisible engage button state and starts a
 * timer for the card's duration. Activation stays blocked until ShowCardAnimationFinished arrives.
 * After that, the timer, a click on the card, or a click outside a ClickToSkip card hides it, pops
 * the button state, and dispatches ActivateCardSignal and CardDismissedSignal.
 */
using BoardKings.Audio.SFX;
using BoardKings.Cards.Context;
using BoardKings.Cards.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.EngageButton;
using BoardKings.GUI.Signals;
using BoardKings.Logs;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Services;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using System.Collections;
using UnityEngine;

namespace BoardKings.Cards
{
    public class CardManagerMediator : BaseMediator<CardManagerView>
    {
        private const float DELAY_BEFORE_RETHROUGH = 1f;
        private BoardKings.Dice.Communication.ServerResponseDiceThrow _currentResponse;
        /// <summary>
        /// Cleared by the first activation, so the timer and clicks cannot activate the same card
        /// twice.
        /// </summary>
        private bool _isShowingCard;
        private bool _blockActivation;
        private BoardKings.EngageButton.IEngageButtonState _invisibleButtonState;
        private Coroutine _activationCoroutine;

        [Inject]
        public ISFXManager SFXManager { get; private set; }
        [Inject]
        public StartCardFlowSignal StartCardFlowSignal { get; set; }
        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }
        [Inject]
        public ResponseDiceThrowSignal ResponseDiceThrowSignal { get; set; }
        [Inject]
        public CardContext CardContext { get; private set; }
        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }
        [Inject]
        public CardDismissedSignal CardDismissedSignal { get; set; }
        [Inject]
        public ActivateCardSignal ActivateCardSignal { get; set; }
        [Inject]
        public ShowCardAnimationFinished CardDidAnimateAppearSignal { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            StartCardFlowSignal.AddListener(ShowCard);
            MediatedView.OnViewClicked.AddListener(ActivateCard);
            BackPanelViewClickSignal.AddListener(OnOutOfCardAreaClicked);
        }

        public override void OnRemove()
        {
            StartCardFlowSignal.RemoveListener(ShowCard);
            MediatedView.OnViewClicked.RemoveListener(ActivateCard);
            BackPanelViewClickSignal.RemoveListener(OnOutOfCardAreaClicked);
            base.OnRemove();
        }

        #region private
        private void ShowCard(BoardKings.Dice.Communication.ServerResponseDiceThrow diceResponse)
        {
            SFXManager.Play("ShowCard", false, null);

            _isShowingCard = true;
            _currentResponse = diceResponse;

            // Any multiplier other than 1 turns on the multiplier effect on the card.
            bool isApplyMultiplierFXOnCard = MultiplierService.CurrentMultiplier.Multiplier != 1;
            MediatedView.SetCardData(_currentResponse.Card, isApplyMultiplierFXOnCard);

            // Kept so HideCard pops exactly the state it pushed.
            _invisibleButtonState = new InvisibleEngageButtonState();
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(_invisibleButtonState);

            float cardDuration = MediatedView.GetCardDuration(_currentResponse.Card.Type);
            // Stops an earlier card's timer so it cannot activate this card.
            if (_activationCoroutine != null)
            {
                StopCoroutine(_activationCoroutine);
            }
            _activationCoroutine = StartCoroutine(DelayedActivateCard(cardDuration));

            // While this is blocked, a timer expiry does nothing and is not retried.
            _blockActivation = true;
            CardDidAnimateAppearSignal.AddOnce(() =>
            {
                _blockActivation = false;
            });
        }

        private void OnOutOfCardAreaClicked(Vector2 screenPosition)
        {
            // Ignored before any card response exists, or when the response has no card.
            if (_currentResponse == null || _currentResponse.Card == null)
            {
                return;
            }
            var cardData = MediatedView.GetCard(_currentResponse.Card.Type);

            // An unregistered card type returns null, so outside clicks are ignored for it.
            if (cardData != null && cardData.ClickToSkip)
            {
                ActivateCard();
            }
        }

        private IEnumerator DelayedActivateCard(float timout)
        {
            yield return new WaitForSeconds(timout);
            ActivateCard();
        }

        private void ActivateCard()
        {
            if (!_isShowingCard || _blockActivation)
            {
                return;
            }
            // The card is marked hidden and the button state popped before the activation and
            // dismissal signals go out.
            HideCard();
            ActivateCardSignal.Dispatch(_currentResponse.Card);
            CardDismissedSignal.Dispatch();
        }

        private void HideCard()
        {
            SFXManager.Play("HideCard", false, null);
            _isShowingCard = false;
            EngageButtonService.EngageButtonPopStateSignal.Dispatch(_invisibleButtonState);
            _invisibleButtonState = null;
        }

        #endregion
    }
}
