/*
 * Holds a layout game's id, optional variation, active and first-experience flags, and
 * progression. AggregatedId joins Id and Variation with an underscore, giving Id alone when
 * Variation is empty.
 */
using BoardKings.Cards;
using BoardKings.Economy;

namespace BoardKings.LayoutGame
{
    public class LayoutGameData
    {
        public string Id { get; set; }

        public string Variation { get; set; }

        public string AggregatedId => string.IsNullOrEmpty(Variation) ? Id : string.Format("{0}_{1}", Id, Variation);

        public bool IsActive { get; set; }

        public bool FirstExperience { get; set; }

        public LayoutGameProgression LayoutGameProgression { get; set; }
    }
}
