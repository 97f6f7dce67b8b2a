/*
 * Exposes two button entry points that only dispatch plain signals, leaving the response to
 * whoever listens on them, such as TrainNoConnectionsMediator.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.TrainPanel
{
    public class TrainNoConnectionsView : View
    {
        /// <summary>
        /// Readonly, so listeners added by the mediator cannot be lost through reassignment.
        /// </summary>
        public readonly Signal ConnectToFacebookClickedSignal = new Signal();
        public readonly Signal InviteAFriendClickedSignal = new Signal();

        public void ConnectToFacebookButtonClicked()
        {
            ConnectToFacebookClickedSignal.Dispatch();
        }

        public void InviteAFriendClicked()
        {
            InviteAFriendClickedSignal.Dispatch();
        }
    }
}
