/*
 * Confirms the start of a party after a purchase and starts it on the server. The opener passes a
 * PartyPopupContext as the popup context, which supplies the duration text and a promise that
 * reports the outcome back. When the view is shown, the context is stored and the view is scaled
 * and filled. A start click reports the close, closes the view, then checks connectivity before
 * calling StartParty. The context promise ends with the server response, or with null when offline
 * or on failure.
 */
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.PartyMode.Communication;
using BoardKings.PartyMode;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.PartyMode
{
    /// <summary>
    /// Created by whoever opens this popup; the mediator only reads the duration and resolves the
    /// promise.
    /// </summary>
    public class PartyPopupContext
    {
        /// <summary>
        /// Resolved with the response on a successful StartParty, and with null when the request
        /// fails or the device is offline; never rejected here.
        /// </summary>
        public RSG.Promise<ServerResponseStartParty> ClosedPromise { get; private set; }
        public int PartyDuration { get; private set; }

        public PartyPopupContext(int partyDuration)
        {
            // Each context gets its own pending promise, which can settle only once; this is why
            // ResolveWithoutParty checks the state first.
            ClosedPromise = new RSG.Promise<ServerResponseStartParty>();
            PartyDuration = partyDuration;
        }
    }

    public class PopupBeginPartyConfirmMediator : BaseReportingPopupMediator
    {
        [Inject]
        public PopupBeginPartyConfirmView MediatedPopupView { get; private set; }
        [Inject]
        public IGameServerMediatorService GameServerMediator { get; private set; }
        [Inject]
        public IPartyModeService PartyModeManager { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }
        [Inject]
        public global::Utils.GUI.ICanvasScreenManager CanvasScreenManager { get; private set; }

        protected override PopupType PopupType
        {
            get { return PopupType.AfterPurchaseParty; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        /// <summary>
        /// Replaced on every show; null when the popup was opened without a PartyPopupContext. The
        /// start flow still runs then, but nothing is resolved.
        /// </summary>
        private PartyPopupContext _popupContext;

        public override void OnRegister()
        {
            base.OnRegister();   
            
            // Paired with the removal in OnRemove, so a mediator that has been removed no longer
            // reacts to start clicks.
            MediatedPopupView.StartClickedSignal.AddListener(OnStartConfirmed);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            
            MediatedPopupView.StartClickedSignal.RemoveListener(OnStartConfirmed);
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            
            // A missing context, or one of another type, gives null here; the view is then neither
            // scaled nor given a duration.
            _popupContext = source.Context as PartyPopupContext;
            
            if (_popupContext == null)
            {
                return;
            }
            
            MediatedPopupView.AdjustUIToScreenSize(CanvasScreenManager);
            MediatedPopupView.SetPartyDuration(_popupContext.PartyDuration);
        }

        private void OnStartConfirmed()
        {
            // Reporting and closing happen before the connectivity check, so the popup is gone in
            // every outcome, including offline.
            ReportClosed(PopupActionType.AfterPurchaseParty);
            MediatedPopupView.Close();

            if (!ConnectivityService.IsInternetReachable)
            {
                // Offline, no request is sent at all; the player sees the critical error popup and
                // the opener gets null.
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
                ResolveWithoutParty();
                return;
            }
            

            GameServerMediator.StartParty()
                .Then(response =>
                {    
                    // Without a context, the server response is dropped; the party has still been
                    // started on the server.
                    if (_popupContext == null)
                    {
                        return;
                    }

                    // An exception thrown while resolving here is passed on to the Catch below.
                    _popupContext.ClosedPromise.Resolve(response);
                })
                .Catch(ex =>
                {
                    // Any StartParty failure shows the critical SomethingWrong popup; the context
                    // promise is resolved without a party.
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
                    ResolveWithoutParty();
                });
        }

        private void ResolveWithoutParty()
        {
            // A context already resolved with the party (a failure in its handlers) is left as it is.
            if (_popupContext != null && _popupContext.ClosedPromise.CurState == RSG.PromiseState.Pending)
            {
                _popupContext.ClosedPromise.Resolve(null);
            }
        }
    }
}
