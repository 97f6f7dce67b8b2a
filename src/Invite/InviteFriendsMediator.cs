/*
 * Mediates the invite panel. A show request fills in the reward text and opens the panel, and
 * registers Close with the back manager so that back hides it. An invite tap plays a click sound
 * and passes the last login's invite metadata to the share service. The view signal listeners
 * added in OnRegister are removed again in OnRemove.
 */
using BoardKings.Analytics;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Game.Session;
using BoardKings.GUI.Invite.Signals;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Invite
{
    /// <summary>
    /// Opens the invite panel when asked, shares the game's invite link from it, and closes it on close or back.
    /// </summary>
    public class InviteFriendsMediator : BaseMediator<InviteFriendsView>
    {
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IShareGameService ShareGameService { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            AddListener<ShowInvitePanelSignal, InviteSourceType>(OnShowInvitePanel);
            MediatedView.InviteClickedSignal.AddListener(OnInviteClicked);
            MediatedView.CloseClickedSignal.AddListener(Close);
            // The panel starts hidden until a show request arrives.
            MediatedView.Hide();
        }

        public override void OnRemove()
        {
            MediatedView.InviteClickedSignal.RemoveListener(OnInviteClicked);
            MediatedView.CloseClickedSignal.RemoveListener(Close);
            base.OnRemove();
        }

        private void OnShowInvitePanel(InviteSourceType source)
        {
            var settings = LoginSettingsModel.LoginSettings;
            // With no login settings the reward label is left empty.
            string reward = settings != null ? settings.FacebookInviteBonuses.ToString() : string.Empty;
            MediatedView.Show(reward);
            BackManager.RegisterBack(MediatedView, Close);
        }

        private void OnInviteClicked()
        {
            SFXManager.Play("TapClick");
            var loginResponse = SessionModel.LastLoginResponse;
            // Nothing is shared when the last login gave no invite metadata, though the click
            // sound has already played.
            if (loginResponse != null && loginResponse.InviteMetaData != null)
            {
                ShareGameService.ShareGame(loginResponse.InviteMetaData);
            }
        }

        private void Close()
        {
            // Close is reached from both the close button and back, so it does nothing once the
            // panel is hidden, and the back registration is removed only once per show.
            if (!MediatedView.IsShown)
            {
                return;
            }
            BackManager.UnregisterBack(MediatedView);
            MediatedView.Hide();
        }
    }
}
