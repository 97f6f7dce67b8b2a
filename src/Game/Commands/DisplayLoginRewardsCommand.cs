/*
 * Shows the Facebook-connect success popup with the injected login rewards at regular priority,
 * and records in the shared login context that the Facebook reward was received.
 */
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
    public class DisplayLoginRewardsCommand : Command
    {
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public BKResource ParamLoginRewards { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        public override void Execute()
        {
            var data = new ShowPopupData(PopupType.FacebookConnectSuccess, ParamLoginRewards, PopupPriorityType.Regular);
            // CompleteInstantLoginCommand checks this flag to decide whether to send the
            // Facebook-connected analytics event.
            LoginContext.RecivedFacebookReward = true;
            ShowPopupSignal.Dispatch(data);
        }
    }
}
