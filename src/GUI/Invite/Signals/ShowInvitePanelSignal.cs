using BoardKings.Analytics;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Invite.Signals
{
    /// <summary>
    /// Opens the invite panel, carrying where the request came from.
    /// </summary>
    public class ShowInvitePanelSignal : Signal<InviteSourceType> {}
}
