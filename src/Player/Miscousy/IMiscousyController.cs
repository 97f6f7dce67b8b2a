using BoardKings.Player.Base;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Miscousy
{
    /// <summary>
    /// SayMiscousy acts on a player view; ShowMiscousyBubble gives a signal carrying a player view.
    /// </summary>
    public interface IMiscousyController
    {
        void SayMiscousy(BasePlayerView basePlayerView);
        Signal<BasePlayerView> ShowMiscousyBubble();
    }
}
