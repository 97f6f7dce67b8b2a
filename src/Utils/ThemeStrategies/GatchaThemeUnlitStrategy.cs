/*
 * Unlit variant of the gatcha strategy, reached through one shared instance; it differs from the
 * lit variant only in IsLit.
 */
namespace BoardKings.Utils.ThemeStrategies
{
    public class GatchaThemeUnlitStrategy : BaseGatchaThemeStrategy
    {
        private static readonly GatchaThemeUnlitStrategy _instance = new GatchaThemeUnlitStrategy();

        public static GatchaThemeUnlitStrategy Instance { get { return _instance; } }

        protected override bool IsLit { get { return false; } }
    }
}
