/*
 * Static holder, surviving scene reloads, for the session type the next login uses automatically;
 * null means none is set.
 */
namespace BoardKings.Game
{
	public static class BKLogoutContext
	{
		private static BKSessionType? _nextSessionType = null;

		public static BKSessionType? AutoUseSessionType
		{
			get { return _nextSessionType; }
		}

		public static void SetNextSessionType(BKSessionType? nextSessionType)
		{
			_nextSessionType = nextSessionType;
		}
	}
}
