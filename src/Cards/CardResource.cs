/*
 * Serializable per-type card settings: asset path, display duration in seconds (default 4),
 * whether outside clicks skip the card, and a runtime view reference.
 */
using System;
using UnityEngine;

namespace BoardKings.Cards
{
    [Serializable]
    public class CardResource
    {
        public const float DEAFULT_CARD_DURATION = 4;

        public CardType CardType;
        public string ResourcePath;
        public float Duration = DEAFULT_CARD_DURATION;
        public bool ClickToSkip = true;

        public BaseCardView Card { get; set; }
    }
}
