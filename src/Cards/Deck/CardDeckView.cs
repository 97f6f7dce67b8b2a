/*
 * Holds the deck's scene objects and passes deck operations to two video card controllers. The
 * idle card in the deck reflects video availability and low rolls. The flying card is drawn,
 * revealed, floated, hidden and reset. The flying card is switched off at Initialize and Reset,
 * and on at Draw. ToggleWildCardMode keeps exactly one of the regular and wild symbols active.
 */
using BoardKings.Themes.Data;
using RSG;
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.Utils;
using BoardKings.VideoReward;
using global::Utils.GUI;

namespace BoardKings.Cards.Deck
{
    public class CardDeckView : View, IBKCardDeck, IScreenUIAdjustable
    {
        [SerializeField]
        private GameObject _cardPile;

        [SerializeField]
        private GameObject _bunny;
        
        [SerializeField, Header("Reward video components")]
        public VideoRewardInDeckCardController _deckIdleVideoCardController;

        [SerializeField]
        public VideoRewardFlyingCardController _deckDrawVideoCardController;

        [SerializeField]
        private GameObject _regularCardSymbol;

        [SerializeField]
        private GameObject _wildCardSymbol;

        public void Initialize()
        {
            _deckDrawVideoCardController.IsVisible = false;
        }

        public void ShowHide(bool isShown)
        {
            // Toggles the whole game object, so every child hides with it, including both video
            // cards.
            gameObject.SetActive(isShown);
        }

        public void SkinBunny(IBoardSkinData skinData)
        {
            ThemeUtils.ChangeBoardSkin(_bunny, skinData);
        }

        public void SetVideosAvailable(bool value)
        {
            _deckIdleVideoCardController.SetVideosAvailable(value);
        }

        public void SetLowOnRolls(bool value)
        {
            _deckIdleVideoCardController.SetLowOnRolls(value);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _deckIdleVideoCardController.AdjustUIToScreenSize(canvasScreenManager);
            _deckDrawVideoCardController.AdjustUIToScreenSize(canvasScreenManager);
        }

        public IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation)
        {
            // Made visible before the draw animation starts, so the card can be seen moving.
            _deckDrawVideoCardController.IsVisible = true;
            return _deckDrawVideoCardController.DrawCardFromDeck(targetPosition, targetRotation);
        }

        public IPromise RevealDrawnVideoCard(CardData cardData, Vector3 targetPosition, Quaternion targetRotation)
        {
            return _deckDrawVideoCardController.RevealCardFace(cardData, targetPosition, targetRotation);
        }

        public void PlayVideoCardFloatingAnimation()
        {
            _deckDrawVideoCardController.PlayFloatingAnimation();
        }

        public IPromise PlayVideoCardHidingAnimation()
        {
            return _deckDrawVideoCardController.PlayHidingAnimation();
        }

        public void ResetVideoCard()
        {
            _deckDrawVideoCardController.ResetCard();
            // Hidden after the reset, so the flying card stays out of view until the next draw.
            _deckDrawVideoCardController.IsVisible = false;
        }

        public void ToggleWildCardMode(bool freeCardsAvailable)
        {
            _regularCardSymbol.SafeSetActive(!freeCardsAvailable);
            _wildCardSymbol.SafeSetActive(freeCardsAvailable);
        }
    }
}
