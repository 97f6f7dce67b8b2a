/*
 * Card view whose card type is set in the inspector and that shows amounts per resource type. The
 * map from resource type to description view is filled on the first ShowCard. ShowCardWithAmount
 * calls ShowCard before its lookup, so the map is filled by then.
 */
using System.Collections.Generic;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourcesIndication;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Cards
{
    public class SpecialCardView : BaseCardView
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private CardType _type;

        [SerializeField]
        private ResourceDescriptionView[] _resourceDescriptionViews;
        /// <summary>
        /// Filled once in ShowCard. A resource type listed twice makes Add throw, and a type not
        /// listed makes the lookup in ShowCardWithAmount throw.
        /// </summary>
        private readonly Dictionary<ResourceType, ResourceDescriptionView> _resourceViewsMap = new Dictionary<ResourceType, ResourceDescriptionView>();

        public override CardType CardType => _type;

        public override void ShowCardWithAmount(long amount, ResourceType resourceType)
        {
            ShowCard();
            // Keys use the suffixed number format and every other type uses the cash format; a
            // zero amount hides that resource's view.
            var amountText = resourceType == ResourceType.Keys ? amount.GetShortSuffixedNumberDisplay() : amount.GetShortFormatCash();
            _resourceViewsMap[resourceType].SetAmount(amountText);
            _resourceViewsMap[resourceType].gameObject.SafeSetActive(amount > 0);
        }

        public override void StopCardInternalAnimations()
        {
            _animator.Stop();
        }

        public override void ShowCard()
        {
            if (_resourceViewsMap.IsNullOrEmpty())
            {
                foreach (var resourceView in _resourceDescriptionViews)
                {
                    _resourceViewsMap.Add(resourceView.ResourceType, resourceView);
                }
            }

            gameObject.SafeSetActive(true);
        }

        public override void HideCard()
        {
            gameObject.SafeSetActive(false);
        }
    }
}
