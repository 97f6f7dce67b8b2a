/*
 * Turns Unity's application callbacks (focus, pause, quit, the Escape key and object destruction)
 * into injected Strange signals. It records when focus was lost, so returning after more than five
 * minutes triggers a reconnect. It saves smart preload data on focus loss and on quit unless a
 * feature flag skips it.
 */
using System;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Signals;
using BoardKings.Services;
using MideRel.Utils;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle
{
    public class ApplicationLifecycleNotifier : View
    {
        private const int SECONDS_PAUSED_BEFORE_RE_LOGIN = 5 * 60; // 5 minutes

        private DateTime? _pausedTimestamp;

        [Inject] public ApplicationFocusSignal ApplicationFocusSignal { get; private set; }
        [Inject] public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
        [Inject] public ApplicationQuitSignal ApplicationQuitSignal { get; private set; }
        [Inject] public ApplicationBackSignal ApplicationBackSignal { get; private set; }
        [Inject] public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
        [Inject] public ISmartResourcePreloader SmartResourcePreloader { get; private set; }
        [Inject] public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject] public ReconnectSignal ReconnectSignal { get; private set; }

        protected override void OnDestroy()
        {
            // Base teardown runs first, then listeners hear that the context is going away, and
            // the shared helper object is cleaned up last.
            base.OnDestroy();
            ContextBeingDestroyedSignal.Dispatch();
            JellyMonoHelper.HelperGameObject.CleanUp();
        }

        private void SaveSmartPreloadData()
        {
            if (FeatureFlagsModel.SkipSmartPreload)
            {
                return;
            }
            SmartResourcePreloader.SetSmartData();
            SmartResourcePreloader.SaveSmartData();
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                // With no recorded focus loss the method returns early, so this focus gain
                // dispatches no ApplicationFocusSignal.
                if (!_pausedTimestamp.HasValue)
                {
                    return;
                }

                // An absence of more than 300 seconds dispatches ReconnectSignal and restarts the
                // timestamp; shorter absences keep the old timestamp.
                if ((DateTime.Now - _pausedTimestamp.Value).TotalSeconds > SECONDS_PAUSED_BEFORE_RE_LOGIN)
                {
                    _pausedTimestamp = DateTime.Now;
                    ReconnectSignal.Dispatch();
                }
            }
            else
            {
                SaveSmartPreloadData();
                _pausedTimestamp = DateTime.Now;
            }

            ApplicationFocusSignal.Dispatch(focus);
        }

        private void OnApplicationQuit()
        {
            SaveSmartPreloadData();
            ApplicationQuitSignal.Dispatch();
        }

        private void OnApplicationPause(bool pause)
        {
            ApplicationPauseSignal.Dispatch(pause);
        }

        private void Update()
        {
            // On Android, Unity maps the back button to KeyCode.Escape, so this also covers the
            // hardware back key.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ApplicationBackSignal.Dispatch();
            }
        }
    }
}
