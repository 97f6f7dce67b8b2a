/*
 * Connects the tournament UI view to sound, screen layout and panel-tracking signals. Open and
 * close requests from the view, plus the global close request signal, go into two handlers.
 * Opening plays a sound, shows the chosen page, announces the Info sub-view and reports the panel
 * opened. Closing does nothing unless the view is open. Every listener added in OnRegister is
 * removed in OnRemove.
 */
using BoardKings.Audio.SFX;
using BoardKings.GUI.Trial.Tournament.Signals;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;
using Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Opens the tournament UI on the page asked for and closes it on request, reporting both as panel events.
    /// </summary>
    public class TournamentCampaignUIMediator : Mediator
    {
        [Inject] public TournamentCampaignUIView MediatedView { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject] public RequestCloseTournamentCampaignUISignal RequestCloseTournamentCampaignUISignal { get; private set; }
        [Inject] public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }

        public override void OnRegister()
        {
            MediatedView.OpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.CloseRequestedSignal.AddListener(OnCloseRequested);
            RequestCloseTournamentCampaignUISignal.AddListener(OnCloseRequested);
            // When no screen manager is injected, the top padding adjustment is skipped and the
            // view keeps its authored offset.
            if (CanvasScreenManager != null)
            {
                MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            }
        }

        /// <summary>
        /// Removes the same three listeners added in OnRegister, so none of the signals calls into
        /// this mediator after it is removed.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.CloseRequestedSignal.RemoveListener(OnCloseRequested);
            RequestCloseTournamentCampaignUISignal.RemoveListener(OnCloseRequested);
        }

        private void OnOpenRequested(TournamentCampaignViewType viewType)
        {
            SFXManager.Play("OpenPopup");
            MediatedView.ShowPage(viewType);
            // The sub-view announced is always Info, whichever page viewType selected.
            TournamentSubViewShownSignal.Dispatch(TournamentSubViewType.Info);
            UIPanelOpenedSignal.Dispatch(UIPanelType.TournamentCampaignUI);
        }

        /// <summary>
        /// viewType is not read here: any close request hides the whole UI.
        /// </summary>
        private void OnCloseRequested(TournamentCampaignViewType viewType)
        {
            // This guard makes repeated close requests harmless, for example a close from the view
            // followed by the global signal. Only the first request plays the sound and reports
            // the panel closed.
            if (!MediatedView.IsOpen)
            {
                return;
            }
            SFXManager.Play("ClosePopup");
            MediatedView.Hide();
            UIPanelClosedSignal.Dispatch(UIPanelType.TournamentCampaignUI);
        }
    }
}
