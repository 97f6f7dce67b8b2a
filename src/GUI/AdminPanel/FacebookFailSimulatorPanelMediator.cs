/*
 * Admin mediator that turns the int chosen in the view into a FacebookSdkCallFailReason and stores
 * it in IFacebookOverrideModel. It enables the override for any reason other than None and logs
 * the choice as a warning.
 */
using BoardKings.Utils.StrangeIOC;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;

namespace BoardKings.GUI.AdminPanel {
    public class FacebookFailSimulatorPanelMediator : BaseMediator<FacebookFailSimulatorPanelView> {
        [Inject]
        public IFacebookOverrideModel FacebookOverrideModel { get; private set; }

        public override void OnRegister() {
            base.OnRegister();

            MediatedView.SetFacebookLoginFailReason += OnFacebookLoginFailReasonSet;
        }


        public override void OnRemove() {
            MediatedView.SetFacebookLoginFailReason -= OnFacebookLoginFailReasonSet;
            base.OnRemove();
        }

        public void OnFacebookLoginFailReasonSet(int failReason) {
            // The cast does not check the range, so any int becomes an enum value, even one that
            // has no name.
            FacebookSdkCallFailReason reason = (FacebookSdkCallFailReason)failReason;
            FacebookOverrideModel.SetFacebookSdkCallFailReason(reason);
            // Choosing None turns the override off; any other reason turns it on.
            FacebookOverrideModel.SetOverrideFlag(reason != FacebookSdkCallFailReason.None);

            JalsaVio.Log("Set Facebook override fail with reason: " + reason, LogLevelType.Warn);
        }
    }
}
