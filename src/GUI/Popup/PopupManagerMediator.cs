/*
 * Connects popup show requests to the popup manager view and tracks when the popup system is idle.
 * A show request is first checked against the set of disabled types. The view then loads and
 * queues the popup; on success the popup is registered with the back manager and given close hooks
 * that unregister it, resolve any ClosePopupContext promise and dispatch the hide signal. Loading
 * announcements record a type before its show request arrives, so a popup still being prepared
 * counts as pending work. PopupQueueEmptied starts resolved, is replaced by a fresh pending
 * promise when work begins, and resolves once the view's queue is empty with no announced loads
 * left.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LoginSettings;
using BoardKings.GUI.UICanvas;
using BoardKings.Back;
using BoardKings.Logs;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;
namespace BoardKings.GUI.Popup
{
    public class PopupManagerMediator : Mediator, IPopupManagerDisplayer
    {
        private const string LOGGER_PREFIX = "PopupManager";

        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; set; }
        [Inject] public LoadingPopupSignal LoadingPopupSignal { get; set; }
        [Inject] public HidePopupSignal HidePopupSignal { get; set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; set; }
        [Inject] public PopupManagerView MediatedPopupManagerView { get; set; }
        [Inject] public IConnectivityService ConnectivityService { get; set; }
        [Inject] public IMainUICanvas MainUICanvas { get; private set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }

        /// <summary>
        /// Types whose show requests are dropped. DisablePopup keeps each entry unique, so the
        /// single Remove in EnablePopup clears a type.
        /// </summary>
        private readonly List<PopupType> _disabledPopups = new List<PopupType>();
        /// <summary>
        /// Types announced through LoadingPopupSignal but not yet shown or dropped. Each
        /// announcement adds one entry and each Remove takes out one, so an announced type counts
        /// as pending until its own show or drop.
        /// </summary>
        private readonly List<PopupType> _loadingPopups = new List<PopupType>();

        /// <summary>
        /// Each busy period gets a new Promise object; a caller that read PopupQueueEmptied earlier
        /// still holds the previous one.
        /// </summary>
        private Promise _popupQueueEmptied;
        public IPromise PopupQueueEmptied
        {
            get
            {
                return _popupQueueEmptied;
            }
        }

        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IPopupManagerDisplayer>(this);
            // Passing the main UI canvas lets the view parent regular-priority popups to it; the
            // logger carries this manager's prefix.
            MediatedPopupManagerView.Initialize(MainUICanvas.Canvas, BKLoggingService.GetLogger(LOGGER_PREFIX));
            // Starts resolved, so waiting on PopupQueueEmptied before any popup is requested
            // completes at once.
            _popupQueueEmptied = new Promise();
            _popupQueueEmptied.Resolve();
        }
        
        public override void OnRegister()
        {
            base.OnRegister();
            ShowPopupSignal.AddListener(OnShowPopup);
            LoadingPopupSignal.AddListener(OnPopupLoading);
            MediatedPopupManagerView.PopupQueueEmptiedSignal.AddListener(OnPopupQueueEmptied);
            
        }
        
        public override void OnRemove()
        {
            base.OnRemove();
            ShowPopupSignal.RemoveListener(OnShowPopup);
            LoadingPopupSignal.RemoveListener(OnPopupLoading);
            MediatedPopupManagerView.PopupQueueEmptiedSignal.RemoveListener(OnPopupQueueEmptied);
        }

        private void OnShowPopup(ShowPopupData showPopupData)
        {
            // A disabled type is dropped before loading, which also releases its loading
            // announcement if it had one.
            if(_disabledPopups.Contains(showPopupData.PopupType))
            {
                HandlePopupLoadingDropped(showPopupData.PopupType);
                return;
            }
            
            PopupView popupView = MediatedPopupManagerView.LoadPopup(
                showPopupData.PopupType,
                showPopupData.PopupPriority,
                showPopupData.TriggerName,
                showPopupData.Context);

            // Null means the prefab failed to load or instantiate, or the type is already queued;
            // in each case any announced load for the type is released.
            if (popupView == null)
            {
                HandlePopupLoadingDropped(showPopupData.PopupType);
                return;
            }
            
            HandlePopupLoadingDone(showPopupData.PopupType, popupView);

            // Back presses call PressedBack only when BackForExit is true; otherwise a null action
            // is registered with the flag false.
            BackManager.RegisterBack(popupView, popupView.BackForExit ? () => popupView.PressedBack() : (System.Action)null, popupView.BackForExit);
            popupView.RegisterOnClose(() => BackManager.UnregisterBack(popupView));
            HandleCloseContext(popupView);
        }
        
        /// <summary>
        /// Ends a load. An announced type is struck off the list. An unannounced popup shown at
        /// once with nothing loading starts a new busy period. Example: with an empty queue and no
        /// announcements, showing X leaves IsQueued false, so a pending promise replaces the
        /// resolved one; X closing empties the queue, and OnPopupQueueEmptied resolves it.
        /// </summary>
        private void HandlePopupLoadingDone(PopupType popupType, PopupView popupView)
        {
            if (_loadingPopups.Contains(popupType))
            {
                _loadingPopups.Remove(popupType);
            }
            else if (_loadingPopups.IsNullOrEmpty() && !popupView.IsQueued)
            {
                _popupQueueEmptied = new Promise();
            }
        }
        
        private void HandlePopupLoadingDropped(PopupType popupType)
        {
            // An announced popup that will not be shown no longer holds the busy period open.
            if (_loadingPopups.Remove(popupType) && _loadingPopups.IsNullOrEmpty()
                && MediatedPopupManagerView.QueueCount == 0
                && _popupQueueEmptied.CurState == PromiseState.Pending)
            {
                // Resolves only when both the list and the queue are empty and the promise is
                // still pending. A drop while another popup is showing leaves completion to
                // OnPopupQueueEmptied.
                _popupQueueEmptied.Resolve();
            }
        }
        
        private void OnPopupLoading(PopupType loadingPopupType)
        {
            // Only the first announcement while idle starts a busy period. Example: announce A
            // while idle gives a new pending promise and list [A]; announcing B then gives [A, B]
            // under the same promise.
            if (MediatedPopupManagerView.QueueCount == 0 && _loadingPopups.IsNullOrEmpty())
            {
                _popupQueueEmptied = new Promise();
            }
            _loadingPopups.Add(loadingPopupType);
        }
        
        private void OnPopupQueueEmptied()
        {
            // While an announced popup is still loading, an empty queue does not end the busy
            // period; completion then waits for that popup's show and close, or for its drop.
            if (_loadingPopups.IsNullOrEmpty())
            {
                _popupQueueEmptied.Resolve();
            }
        }
        
        private void HandleCloseContext(PopupView popupView)
        {
            popupView.RegisterOnClose(() =>
            {
                // Only a ClosePopupContext carries a promise to resolve; its ClosedPromise is cast
                // to the concrete Promise so it can be resolved here.
                ClosePopupContext closePopupContext = popupView.Context as ClosePopupContext;
                if (closePopupContext != null)
                {
                    ((Promise)closePopupContext.ClosedPromise).Resolve();
                }
                // The hide signal is dispatched on every close, whether or not a context was
                // attached.
                HidePopupSignal.Dispatch();
            });
        }
        
        public void DisablePopup(PopupType popup)
        {
            if (_disabledPopups.Contains(popup))
            {
                return;
            }
            
            _disabledPopups.Add(popup);
        }
        
        public void EnablePopup(PopupType popup)
        {
            _disabledPopups.Remove(popup);
        }
        
        public void DisableAll()
        {
            // Adds every PopupType value, so all show requests are dropped until types are enabled
            // again.
            foreach (PopupType popup in System.Enum.GetValues(typeof(PopupType)))
            {
                DisablePopup(popup);
            }
        }

        public void EnableAll()
        {
            // Iterates a copy because EnablePopup removes entries from _disabledPopups during the
            // loop.
            List<PopupType> popupsToEnableList = new List<PopupType>(_disabledPopups);
            foreach (PopupType popup in popupsToEnableList)
            {
                EnablePopup(popup);
            }
        }
    }
}
