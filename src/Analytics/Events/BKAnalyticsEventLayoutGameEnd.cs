/*
 * Records the end of a minigame as Minigame_End. It holds the prize split into coins, gems and
 * rolls, the duration, the monster's current and initial HP, the monster number, the minigame
 * name, the HP won, and whether rolls or a card triggered it.
 */
using BoardKings.Economy;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLayoutGameEnd : BaseBKAnalyticsSessionEvent
    {
        public enum LayoutGameTrigger
        {
            Rolls,
            Card
        }

        public BKAnalyticsEventLayoutGameEnd(BKResource? prize, int gameDuration, int monsterCurrentHp, int monsterInitialHp, int monsterNum, string minigameName, int hpWon,
                                                        LayoutGameTrigger triggeredBy = LayoutGameTrigger.Rolls) : base("Minigame_End")
        {

            // A null prize leaves all three earned totals at zero. Otherwise Keys is reported as
            // coins, PremiumCurrency as gems and Energy as rolls, so a prize of 500 Keys and 2
            // Energy gives 500 coins, 0 gems and 2 rolls.
            if (prize != null)
            {
                TotalCoinsEarned = prize.Value.Keys;
                TotalGemsEarned = prize.Value.PremiumCurrency;
                TotalRollsEarned = prize.Value.Energy;
            }

            TriggeredBy = triggeredBy.ToString();
            MiniGameDuration = gameDuration;
            MonsterHP = monsterCurrentHp;
            MonsterInitialHP = monsterInitialHp;
            MonsterNum = monsterNum;
            MiniGameName = minigameName;
            HPWon = hpWon;
        }

        public long TotalCoinsEarned { get; private set; }
        public int TotalGemsEarned { get; private set; }
        public int TotalRollsEarned { get; private set; }
        public string TriggeredBy { get; private set; }
        public int MiniGameDuration { get; private set; }
        public int MonsterHP { get; private set; }
        public int MonsterInitialHP { get; private set; }
        public int MonsterNum { get; private set; }
        public string MiniGameName { get; private set; }
        public int HPWon { get; private set; }
    }
}
