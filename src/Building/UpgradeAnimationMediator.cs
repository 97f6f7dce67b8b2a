/*
 * Forwards UpgradeAnimationController's completion and shadow-recording events to injected signals
 * used across the game. Listeners are added in OnRegister and removed in OnRemove, so events are
 * relayed only while the mediator is registered.
 */
using BoardKings.Building.Signals;
using BoardKings.EffectCamera;
using strange.extensions.mediation.impl;

namespace BoardKings.Building
{
    public class UpgradeAnimationMediator : Mediator
    {
        [Inject]
        public UpgradeAnimationController MediatedAnimationController { get; set; }
        [Inject]
        public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; set; }
        [Inject]
        public ShadowRecordSignal ShadowRecordSignal { get; set; }

        public override void OnRegister()
        {
            MediatedAnimationController.OnUpgradeAnimationComplete.AddListener(OnUpgradeAnimationComplete);
            MediatedAnimationController.ShadowRecordingSignal.AddListener(OnShadowRecording);
        }

        public override void OnRemove()
        {
            MediatedAnimationController.OnUpgradeAnimationComplete.RemoveListener(OnUpgradeAnimationComplete);
            MediatedAnimationController.ShadowRecordingSignal.RemoveListener(OnShadowRecording);
        }

        private void OnUpgradeAnimationComplete()
        {
            UpgradeAnimationCompleteSignal.Dispatch();
        }

        private void OnShadowRecording(bool state)
        {
            // Each on/off change is forwarded with the same second argument, 5f.
            ShadowRecordSignal.Dispatch(state, 5f);
        }
    }
}
