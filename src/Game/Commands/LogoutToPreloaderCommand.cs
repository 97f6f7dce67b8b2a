using strange.extensions.command.impl;
using UnityEngine.SceneManagement;
using BoardKings.Analytics;
using BoardKings.External.Facebook;
using BoardKings.Game.Signals;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Game.Commands
{
    public class LogoutToPreloaderCommand : Command
    {
        /// <summary>
        /// The name of the preloader scene
        /// </summary>
        private const string PRELOADER_SCENE_NAME = "preloader_scene";

        /// <summary>
        /// The delay in seconds between the analytics flush and the actual scene re-load
        /// We wait a little in order to make sure the queue is actually flushed and, in the case
        /// of developing within Unity editor, to prevent the console logs from being
        /// stopped from running due to a scene reload occurring immediately
        /// </summary>
        private const float DELAY_BEFORE_RELOGOUT = 0.5f;

        [Inject]
        public LogoutToPreloaderData ParamLogoutToPreloaderData { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }

        public override void Execute()
        {
            // Flush analytics connections
            BKAnalyticsManager.Flush();

            // Perform the logout with a slight delay (see on DELAY_BEFORE_RELOGOUT)
            DelayedDispatcher.Dispatch(ProcessReload, DELAY_BEFORE_RELOGOUT);
        }

        private void ProcessReload()
        {
            // The Facebook logout is awaited only when it was asked for and a session exists.
            // Finally runs the reload whether that logout succeeds or fails.
            if (ParamLogoutToPreloaderData.LogOutFacebook && BKFacebookService.IsLoggedIn)
            {
                BKFacebookService.Logout().Finally(PerfromReload);
            }
            else
            {
                PerfromReload();
            }
        }

        private void PerfromReload()
        {
            // Stored both statically for this run and in saved preferences, so the preloader can
            // pick the session type up either way.
            BKLogoutContext.SetNextSessionType(ParamLogoutToPreloaderData.SessionType);
            PreloaderUtils.SaveLastUsedSessionType(ParamLogoutToPreloaderData.SessionType);
            // Loading the preloader scene by itself replaces the loaded scenes, so the running
            // game scene is torn down here.
            SceneManager.LoadScene(PRELOADER_SCENE_NAME);
        }
    }
}
