/*
 * Logout signal whose payload is an optional session type and a Facebook logout flag.
 */
using strange.extensions.signal.impl;
using BoardKings;
using BoardKings.Game.Communication;
using UnityEngine.SceneManagement;
using MideRel.Logs;
using MideRel.SaveManger;
using BoardKings.Logs;

namespace BoardKings.Game.Signals
{
    public class LogoutToPreloaderData
    {
        /// <summary>
        /// Nullable, so a dispatch can leave the session type unspecified.
        /// </summary>
        public BKSessionType? SessionType
        {
            get;
            set;
        }

        public bool LogOutFacebook
        {
            get;
            set;
        }
    }

    public class LogoutToPreloaderSignal : Signal<LogoutToPreloaderData> { }
}
