/*
 * String names of visual effects, matching the name parameter of the effect manager's borrow and
 * register calls, so each must equal a registered name.
 */
namespace BoardKings.Effects
{
    public static class EffectMapping
    {
        public const string CARROT_EXPLOSION_EFFECT = "CarrotExplosion";

        public const string IMPACT_DUST_RING_EFFECT = "ImpactDustRing";

        public const string SPEED_LINES_EXPLOSION_EFFECT = "SpeedLinesExplosion";

        public const string DIE_BOUNCE_EFFECT_NAME = "DieBounce";

        public const string FIREWORKS_EFFECT = "Fireworks";

        public const string EXPLOSION_SMOKE_EFFECT = "ExplosionSmoke";

        public const string TUTORIAL_RISING_STARS_EFFECT = "TutorialRisingStars";

        public const string TUTORIAL_CARROTS_JAIL_TO_POLICE_EFFECT = "TutorialCarrotsJailToPolice";

        /// <summary>
        /// The value spells TownHall while the constant spells TOWNHALL; the string value is what
        /// gets matched.
        /// </summary>
        public const string TUTORIAL_CARROTS_TOWNHALL_TO_PIGGY_EFFECT = "TutorialCarrotsTownHallToPiggy";

        public const string TUTORIAL_CASH_JAIL_TO_POLICE_EFFECT = "TutorialCashJailToPolice";

        public const string TUTORIAL_CASH_TILE_TO_PIGGY_EFFECT = "TutorialCashTileToPiggy";
    }
}
