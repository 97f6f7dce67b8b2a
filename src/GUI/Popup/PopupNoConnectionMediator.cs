/*
 * Drives the retry flow of the no-connection popup. On each show, the retry count sets the layout:
 * with no retries yet, the try-again text and an active button appear. After a retry, the button
 * is disabled and a ten-second countdown runs as a coroutine on the view, restoring the text and
 * button when it ends. Clicking try again closes the popup with a report if the connectivity
 * service sees the internet. Otherwise it counts a retry, stops the running countdown and redraws
 * the popup as if it were shown again.
 */
using System.Collections;
using BoardKings.Game.Communication;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupNoConnectionMediator : BaseReportingPopupMediator
	{
		private const string TRY_AGAIN_BUTTON_NAME = "tryAgainButton";
        private const string TRY_AGAIN_TIMER_NAME = "tryAgainTimer";
        private const string TRY_AGAIN_TEXT_NAME = "tryAgainText";
        
		/// <summary>
		/// Length in seconds of each retry countdown before try again can be pressed.
		/// </summary>
		public const int RETRY_CONNECTION_TIMEOUT = 10;
        
        [Inject] public IConnectivityService ConnectivityService { get; private set; }
        [Inject] public PopupNoConnectionView MediatedPopupView { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        
        /// <summary>
        /// Kept so a click can stop the running countdown before a new one starts.
        /// </summary>
        private Coroutine _timeOutCoroutine;

        protected override PopupType PopupType => PopupType.NoConnection;
        protected override PopupView MediatedBasePopupView => MediatedPopupView;

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(TRY_AGAIN_BUTTON_NAME, OnClick);
            popupConfig.ApplyToPopup(MediatedPopupView);
            // OnShowPopup runs on each show, so the layout follows the retry count at that moment.
            MediatedPopupView.OnShow.AddListener(OnShowPopup);
        }

        private void OnClick()
        {
            if (ConnectivityService.IsInternetReachable) {
                ConnectionResumed();
                return;
            }

            // A non-zero count makes the following OnShowPopup call choose the countdown layout.
            ConnectivityService.ConnectionRetryCount++;
            StopTimer();
            OnShowPopup(MediatedPopupView);
        }

        private void ConnectionResumed()
        {
            // The closed report is sent before the countdown is stopped and the view closes.
            ReportClosed(PopupActionType.Closed);
            StopTimer();
            MediatedBasePopupView.Close();
        }

        private void StopTimer()
        {
            if (_timeOutCoroutine == null) {
                return;
            }
            StopCoroutine(_timeOutCoroutine);
        }
        
        private void OnShowPopup(PopupView popupView)
        {
            // A zero count means no retry has been made yet: plain text, a clickable button and no
            // timer.
            bool isRetrying = ConnectivityService.ConnectionRetryCount != 0;
            popupView.GetElement(TRY_AGAIN_TIMER_NAME).SetVisible(isRetrying);
            popupView.GetElement(TRY_AGAIN_TEXT_NAME).SetVisible(!isRetrying);
            popupView.GetElement(TRY_AGAIN_BUTTON_NAME).SetInteractable(!isRetrying);
            
            if (!isRetrying) {
                return;
            }
            // The coroutine runs on the popup view's component, not on this mediator.
            _timeOutCoroutine = popupView.StartCoroutine(TimeoutCountdownCoro(popupView, TRY_AGAIN_TIMER_NAME, TRY_AGAIN_TEXT_NAME, RETRY_CONNECTION_TIMEOUT));
        }
        
        private IEnumerator TimeoutCountdownCoro(PopupView popup, string timeoutTextElementName, string tryAgainTextElementName, int secondsTimeout)
        {
            float startTime = Time.time;
            float remainingTime = secondsTimeout;
            
            while (remainingTime > 0) 
            {
                System.TimeSpan remainingTimespan = System.TimeSpan.FromSeconds(remainingTime);    
                string formattedTime = string.Format("{0:D2}:{1:D2}", remainingTimespan.Minutes, remainingTimespan.Seconds);
                
                popup.GetElement(timeoutTextElementName).SetText(formattedTime);
                // The label is set before recomputing, so the first frame shows 00:10.
                // remainingTime then drops by whole elapsed seconds; for 10 seconds with 3.7
                // elapsed it is 10 - 3 = 7, shown as 00:07. The loop ends when the floored elapsed
                // time reaches 10.
                remainingTime = secondsTimeout - Mathf.Floor(Time.time - startTime);
                // Waits one frame per pass, so the text is rewritten every frame even though it
                // changes once a second.
                yield return new WaitForEndOfFrame();
            }
            
            // When the countdown ends, the layout returns to its no-retry form so try again can be
            // clicked.
            popup.GetElement(timeoutTextElementName).SetVisible(false);
            popup.GetElement(tryAgainTextElementName).SetVisible(true);
            popup.GetElement(TRY_AGAIN_BUTTON_NAME).SetInteractable(true);
            yield return null;
        }
    }
}
