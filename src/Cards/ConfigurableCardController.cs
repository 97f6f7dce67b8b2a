/*
 * Shows one card face out of a set of card prefabs configured in the inspector, and reports clicks
 * on it. Configured resources are indexed by card type on first use, from Awake or from whichever
 * public method runs first, so calls made before Awake still work. SetCardData hides every loaded
 * card, sets the multiplier effect, loads the prefab for the requested type once and reuses it,
 * then fills in the amounts that type needs.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using BoardKings.Utils;
using UnityEngine.EventSystems;

namespace BoardKings.Cards
{
    public class ConfigurableCardController : MonoBehaviour, IPointerClickHandler
    {
        [Tooltip("Object that parents object of CardController type")]
        [SerializeField]
        private Transform _cardControllerHolder;

        [SerializeField]
        private CardResource[] _cardResources;

        [SerializeField]
        private GameObject _multiplierFX;

        public event Action Clicked;

        /// <summary>
        /// Lookup from card type to configured resource; null until the first caching call builds
        /// it.
        /// </summary>
        public Dictionary<CardType, CardResource> Cards { get; private set; }

        public void Awake()
        {
            CacheCardControllersIfUncached();
        }

        public void Clear()
        {
            CacheCardControllersIfUncached();

            // Only cards already instantiated are hidden; types never shown have a null Card and
            // are skipped.
            foreach (CardResource resource in Cards.Values)
            {
                if (resource.Card != null)
                {
                    resource.Card.HideCard();
                }
            }

            _multiplierFX.SafeSetActive(false);
        }

        public void StopCards()
        {
            CacheCardControllersIfUncached();

            foreach (CardResource resource in Cards.Values)
            {
                if (resource.Card != null)
                {
                    resource.Card.StopCardInternalAnimations();
                }
            }
        }
        
        public void SetCardData(CardData cardData, bool showMultiplierFX)
        {
            Clear();

            // The effect is set before the type check, so it stays as requested even when the type
            // is unknown and the method returns early.
            _multiplierFX.SafeSetActive(showMultiplierFX);

            if (!Cards.ContainsKey(cardData.Type))
            {
                JalsaVio.Log("Unknown card type: " + cardData.Type, LogLevelType.Error);
                return;
            }

            // Instantiates the prefab only on first use; later calls reuse that instance.
            LoadCard(Cards[cardData.Type]);

            var card = Cards[cardData.Type].Card;

            switch (cardData.Type)
            {
                case CardType.Keys:
                    card.ShowCardWithAmount(cardData.GainedResources.Keys, GUI.ResourceChangeIndicator.ResourceType.Keys);
                    break;

                case CardType.Energy:
                    card.ShowCardWithAmount(cardData.GainedResources.Energy, GUI.ResourceChangeIndicator.ResourceType.Energy);
                    break;

                case CardType.Premium:
                    card.ShowCardWithAmount(cardData.GainedResources.PremiumCurrency, GUI.ResourceChangeIndicator.ResourceType.Gems);
                    break;
                
                // Bundles show all three amounts on one card, with one call per resource type.
                case CardType.JackpotBundle:
                case CardType.UniqueBundle:
                    card.ShowCardWithAmount(cardData.GainedResources.Keys, GUI.ResourceChangeIndicator.ResourceType.Keys);
                    card.ShowCardWithAmount(cardData.GainedResources.Energy, GUI.ResourceChangeIndicator.ResourceType.Energy);
                    card.ShowCardWithAmount(cardData.GainedResources.PremiumCurrency, GUI.ResourceChangeIndicator.ResourceType.Gems);
                    break;

                // Any other configured type shows the card with no amount.
                default:
                    card.ShowCard();
                    break;
            }
        }

        private void LoadCard(CardResource cardResource)
        {
            if (cardResource.Card != null)
            {
                return;
            }

            // Loads the prefab at the resource path and instantiates its BaseCardView under the
            // holder, keeping local transform values because instantiateInWorldSpace is false.
            cardResource.Card = Instantiate((Resources.Load(cardResource.ResourcePath) as GameObject).GetComponent<BaseCardView>(), _cardControllerHolder, false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Clicked.SafeInvoke();
        }

        private void CacheCardControllersIfUncached()
        {
            if (Cards != null)
            {
                return;
            }

            Cards = new Dictionary<CardType, CardResource>();

            foreach (var cardResource in _cardResources)
            {
                // Indexer assignment, so a type listed twice keeps the later entry instead of
                // throwing.
                Cards[cardResource.CardType] = cardResource;
            }
        }
    }
}
