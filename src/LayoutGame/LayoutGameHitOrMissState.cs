/*
 * Speed and hit position for a hit-or-miss layout game.
 */
using BoardKings.Economy;
using BoardKings.Cards;

namespace BoardKings.LayoutGame
{
    public class LayoutGameHitOrMissState
    {
        public float Speed { get; set; }

        public float HitPosition { get; set; }
    }
}
