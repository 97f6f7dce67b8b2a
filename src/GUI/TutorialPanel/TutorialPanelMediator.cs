/*
 * Shows a tutorial message for a given time, then hides it and resolves the promise that
 * ShowMessage returned. On registration it offers itself to the display manager as the tutorial
 * displayer and starts hidden. One pending hide is tracked by its dispatcher token. A new message
 * cancels that pending hide before showing, and so does removal, so the promise from the cancelled
 * call is never dispatched.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.GUI.TutorialPanel
{
    /// <summary>
    /// Serves as the tutorial displayer: shows a message for the time asked, then hides it and resolves.
    /// </summary>
    public class TutorialPanelMediator : Mediator, ITutorialDisplayer
    {
        [Inject] public TutorialPanelView MediatedView { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        private string _hideToken;

        public override void OnRegister()
        {
            DisplayManager.RegisterDisplayer<ITutorialDisplayer>(this);
            MediatedView.HideMessage();
        }

        public override void OnRemove()
        {
            CancelHide();
        }

        public IPromise ShowMessage(string text, TextAnchor alignment, float showTimeSecs)
        {
            var promise = new Promise();
            CancelHide();
            MediatedView.ShowMessage(text, alignment);
            _hideToken = DelayedDispatcher.Dispatch(() =>
            {
                // Cleared first, so a later CancelHide does not try to cancel a dispatch that has
                // already run.
                _hideToken = null;
                MediatedView.HideMessage();
                promise.Dispatch();
            }, showTimeSecs);
            return promise;
        }

        private void CancelHide()
        {
            if (_hideToken != null)
            {
                DelayedDispatcher.Cancel(_hideToken);
                _hideToken = null;
            }
        }
    }
}
