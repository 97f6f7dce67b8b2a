/*
 * Abstract base for a card's visual. Each subclass reports its CardType and implements show, hide
 * and show-with-amount, while stopping internal animations is optional and does nothing by
 * default.
 */
using BoardKings.GUI;
using System;
using UnityEngine;

namespace BoardKings.Cards
{

    [Serializable]
    public abstract class BaseCardView : MonoBehaviour
    {
        public abstract CardType CardType { get; }

        public abstract void ShowCardWithAmount(long amount, GUI.ResourceChangeIndicator.ResourceType resourceType);
        public abstract void ShowCard();
        public abstract void HideCard();

        public virtual void StopCardInternalAnimations() { }
    }
}
