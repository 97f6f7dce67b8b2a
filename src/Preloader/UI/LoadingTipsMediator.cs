/*
 * On each LoadLoadingTipsSignal, adds the tips to the model and starts a loop that shows a random
 * tip and schedules itself again 8 seconds later through the delayed dispatcher. Only the token of
 * the latest scheduled call is kept, and OnDestroy cancels that pending call. OnRemove only
 * unsubscribes from the signal.
 */
using System.Collections.Generic;
using BoardKings.Preloader.Signals;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;

namespace BoardKings.Preloader.UI
{
    public class LoadingTipsMediator : strange.extensions.mediation.impl.Mediator
    {
        private const float PAUSE_BEFORE_NEXT_TIP = 8f;

        private string _delayedDispatcherToken;

        [Inject]
        public ILoadingTipsModel LoadingTipsModel { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public LoadingTipsView LoadingTipsView { get; private set; }

        [Inject] 
        public LoadLoadingTipsSignal LoadLoadingTipsSignal { get; private set; }

        public override void OnRegister()
        {
            LoadLoadingTipsSignal.AddListener(SetupTips);
        }

        public override void OnRemove()
        {
            LoadLoadingTipsSignal.RemoveListener(SetupTips);
        }

        private void SetupTips(List<LoadingTipItem> tipsItems)
        {
            LoadingTipsModel.LoadTips(tipsItems);
            // Shows a tip at once and then repeats on its own; each signal received starts one
            // more such loop.
            DelayedSwitchTips();
        }
        
        private void DelayedSwitchTips()
        {
            var tipText = LoadingTipsModel.GetRandomTip();
            DisplayTip(tipText);
            // Schedules itself again even when the model returned an empty string, so the loop
            // continues until it is cancelled.
            _delayedDispatcherToken = DelayedDispatcher.Dispatch(DelayedSwitchTips, PAUSE_BEFORE_NEXT_TIP);
        }

        private void DisplayTip(string tipText)
        {
            LoadingTipsView.UpdateTip(tipText);
        }

        private void OnDestroy()
        {
            // The token stays null until the first tip has been shown, so there is nothing to
            // cancel.
            if (_delayedDispatcherToken == null)
                return;

            DelayedDispatcher.Cancel(_delayedDispatcherToken);
        }
    }
}
