/*
 * Describes one layout game operation: its game type plus the hit-or-miss speed and position.
 */
using BoardKings.Economy;
using BoardKings.Cards;

namespace BoardKings.LayoutGame
{
    public class LayoutGameOperation
    {
        public LayoutGameType LayoutGameType { get; set; }

        public LayoutGameHitOrMissState HitOrMissState { get; set; }
    }
}
