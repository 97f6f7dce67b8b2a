/*
 * Records a minigame start as Minigame_Start with the monster's current and initial HP, its number
 * and the minigame name. These are the same four values the Minigame_End event carries.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLayoutGameStart : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutGameStart(int monsterCurrentHp, int monsterInitialHp, int monsterNum, string minigameName) : base("Minigame_Start")
        {
            MonsterHP = monsterCurrentHp;
            MonsterInitialHP = monsterInitialHp;
            MonsterNum = monsterNum;
            MiniGameName = minigameName;
        }

        public int MonsterHP { get; private set; }
        public int MonsterInitialHP { get; private set; }
        public int MonsterNum { get; private set; }
        public string MiniGameName { get; private set; }
    }
}
