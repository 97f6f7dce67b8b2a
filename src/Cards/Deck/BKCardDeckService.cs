/*
 * Forwards each deck call to the deck registered through Initialize, so code holding only the
 * service can drive the deck. The deck reference is null before Initialize and after Deinitialize,
 * so every forwarding call needs a registered deck.
 */
using RSG;
using UnityEngine;


namespace BoardKings.Cards.Deck
{
    public class BKCardDeckService : IBKCardDeck, IBKCardDeckService
    {
        private IBKCardDeck _cardDeck;


        public void Initialize(IBKCardDeck cardDeck)
        {
            _cardDeck = cardDeck;
        }


        public void Deinitialize()
        {
            _cardDeck = null;
        }


        public IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation)
        {
            return _cardDeck.DrawVideoCard(targetPosition, targetRotation);
        }


        public IPromise RevealDrawnVideoCard(CardData cardData, Vector3 targetPosition, Quaternion targetRotation)
        {
            return _cardDeck.RevealDrawnVideoCard(cardData, targetPosition, targetRotation);
        }


        public void PlayVideoCardFloatingAnimation()
        {
            _cardDeck.PlayVideoCardFloatingAnimation();
        }


        public IPromise PlayVideoCardHidingAnimation()
        {
            return _cardDeck.PlayVideoCardHidingAnimation();
        }


        public void ResetVideoCard()
        {
            _cardDeck.ResetVideoCard();
        }
    }
}
