/*
 * Drives the video card drawn from the deck through calls to draw it to a target pose, reveal it
 * with card data, float, hide and reset; draw, reveal and hide return promises.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Cards.Deck
{
    public interface IBKCardDeck
    {
        IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation);
        IPromise RevealDrawnVideoCard(CardData cardData,
            Vector3 targetPosition,
            Quaternion targetRotation);
        void PlayVideoCardFloatingAnimation();
        IPromise PlayVideoCardHidingAnimation();
        void ResetVideoCard();
    }
}
