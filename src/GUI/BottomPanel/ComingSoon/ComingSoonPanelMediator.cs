/*
 * Drives the coming-soon bar. When the view asks to open, it routes back-button presses and
 * back-panel clicks to a close request, announces the panel as opened, picks the unlock threshold
 * and animation flag for the requested type, and shows the view. A close request from the view
 * goes the other way: it announces the panel as closed and hides the view. The back hooks added on
 * open are removed in OnDisable, while OnRemove only drops the view signal listeners.
 */
using BoardKings.Back;
using BoardKings.GUI.Signals;
using BoardKings.Gatcha;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.Landmarks;
using BoardKings.Player;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public class ComingSoonPanelMediator : Mediator
    {
        [Inject] public ComingSoonPanelView MediatedView { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }
        [Inject] public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        public override void OnRegister()
        {
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);

            base.OnRemove();
        }

        /// <summary>
        /// Undoes the back registration and the back-panel listener added in OnOpenRequested
        /// whenever this component is disabled.
        /// </summary>
        public void OnDisable()
        {
            BackManager.UnregisterBack(MediatedView);
            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);
        }

        private void OnOpenRequested(ComingSoonPanelContext context)
        {
            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
            // Both the back button and a back-panel click end in RequestClose, which closes
            // through the bottom-panel signal instead of hiding the view directly.
            BackManager.RegisterBack(MediatedView, RequestClose, true);

            NotifyPanelOpened();
            // The badge is set up before Show, so its content is in place when the panel appears.
            SetUpView(context);

            MediatedView.Show(context.Immediate);
        }

        private void NotifyPanelOpened()
        {
            UIPanelOpenedSignal.Dispatch(UIPanelType.ComingSoonBar);
        }
        
        private void OnBackPanelClicked(Vector2 unused)
        {
            RequestClose();
        }

        private void OnCloseRequested(bool immediate)
        {
            NotifyPanelClosed();
            MediatedView.Hide(immediate);
        }

        private void NotifyPanelClosed()
        {
            UIPanelClosedSignal.Dispatch(UIPanelType.ComingSoonBar);
        }

        private void SetUpView(ComingSoonPanelContext context)
        {
            // Gatcha uses the vending machine's bunny threshold, and every other type uses the
            // next landmark cap score.
            var unlocksAt = context.ComingSoonType == ComingSoonType.Gatcha ? VendingMachineModel.BunniesToUnlockAmount : GetLandmarkUnlockScore();
            var shouldPlayUnlockAnimation = context.ComingSoonType == ComingSoonType.Gatcha && ShouldPlayGatchaUnlockedAnimation();
            // Content shrinks as the golden aspect ratio grows; for example, a ratio of 1.25 gives
            // a scale of 0.8.
            var invertedAspectRatio = 1f / CanvasScreenManager.GoldenAspectRatio;
            MediatedView.SetUpComingSoon(context.ComingSoonType, unlocksAt, invertedAspectRatio, shouldPlayUnlockAnimation);
        }

        private int GetLandmarkUnlockScore()
        {
            // When there is no next landmark cap, the badge shows 0.
            return LandmarkService.NextLandmarksCapScore ?? 0;
        }

        private bool ShouldPlayGatchaUnlockedAnimation()
        {
            // For example, a score of 30 against a threshold of 25 plays the unlocked animation,
            // and a score of 20 does not.
            return PlayerModel.Score >= VendingMachineModel.BunniesToUnlockAmount;
        }

        private void RequestClose()
        {
            // Asks every bottom panel to close through the shared signal, not only this one.
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.All, true);
        }
    }
}
