/*
 * Owns a single ConfigurableCardController, created lazily from the prefab under the display
 * pivot. The view passes card data to it, looks up per-type CardResource settings such as duration
 * and the skip flag, and relays its Clicked event as OnViewClicked. The instance exists from
 * PostConstruct at the latest and is destroyed in Deconstruct.
 */
using UnityEngine;

namespace BoardKings.Cards
{
    public class CardManagerView : global::strange.extensions.mediation.impl.View
    {
        [SerializeField]
        private ConfigurableCardController _configurableCardPrefab;
        [SerializeField]
        private Transform _cardUIDisplayPivot;

        private ConfigurableCardController _configurableCard;

        //Input signals
        public readonly global::strange.extensions.signal.impl.Signal OnViewClicked = new global::strange.extensions.signal.impl.Signal();

        public void SetCardData(CardData cardData, bool showMultiplierFX)
        {
            CacheConfigurableCardIfNeeded();
            _configurableCard.SetCardData(cardData, showMultiplierFX);
        }

        /// <summary>
        /// An unregistered type falls back to the default duration of 4 seconds.
        /// </summary>
        public float GetCardDuration(CardType cardType)
        {
            CardResource cardResource;
            if (_configurableCard.Cards.TryGetValue(cardType, out cardResource))
            {
                return cardResource.Duration;
            }

            return CardResource.DEAFULT_CARD_DURATION;
        }

        /// <summary>
        /// Returns null for an unregistered type, and callers must check for it.
        /// </summary>
        public CardResource GetCard(CardType cardType)
        {
            CardResource cardResource;
            if (_configurableCard.Cards.TryGetValue(cardType, out cardResource))
            {
                return cardResource;
            }
            return null;
        }

        /// <summary>
        /// The null check lets this be called after Deconstruct has released the card.
        /// </summary>
        public void ClearCard()
        {
            if (_configurableCard != null)
            {
                _configurableCard.Clear();
            }
        }

        public void StopCard()
        {
            if (_configurableCard != null)
            {
                _configurableCard.StopCards();
            }
        }

        /// <summary>
        /// Runs after injection and subscribes to Clicked once for the view's lifetime.
        /// </summary>
        [PostConstruct]
        protected void PostConstruct()
        {
            CacheConfigurableCardIfNeeded();
            _configurableCard.Clicked += OnPointerClick;
        }

        [Deconstruct]
        protected void Deconstruct()
        {
            _configurableCard.Clicked -= OnPointerClick;
            Destroy(_configurableCard.gameObject);
            _configurableCard = null;
        }

        private void CacheConfigurableCardIfNeeded()
        {
            if (_configurableCard == null)
            {
                _configurableCard = Instantiate(_configurableCardPrefab);
                Transform tr = _configurableCard.transform;
                // Parenting with worldPositionStays false keeps the prefab's local values.
                // Rotation and position are then reset so the card sits at the pivot's origin.
                tr.SetParent(_cardUIDisplayPivot, false);
                tr.localRotation = Quaternion.identity;
                tr.localPosition = Vector3.zero;
            }
        }

        private void OnPointerClick()
        {
            OnViewClicked.Dispatch();
        }
    }
}
