/*
 * Saves the last chosen session type as an integer through LanviTor.SaveInt, writing -1 when the
 * session type is null.
 */
using MideRel.Logs;
using MideRel.SaveManger;

namespace BoardKings.Game
{
    public static class PreloaderUtils
    {
        public const string PLAYER_PREFS_LAST_USED_SESSION_TYPE = "last_used_session_type";
        
        public static void SaveLastUsedSessionType(BKSessionType? sessionType)
        {
            LanviTor.SaveInt(PLAYER_PREFS_LAST_USED_SESSION_TYPE, (int)(sessionType ?? (BKSessionType) (-1)));
        }
    }
}
