/*
 * Lit variant of the gatcha strategy, reached through one shared instance; it differs from the
 * unlit variant only in IsLit.
 */
namespace BoardKings.Utils.ThemeStrategies
{
    public class GatchaThemeLitStrategy : BaseGatchaThemeStrategy
    {
        private static readonly GatchaThemeLitStrategy _instance = new GatchaThemeLitStrategy();

        public static GatchaThemeLitStrategy Instance { get { return _instance; } }

        protected override bool IsLit { get { return true; } }
    }
}
