/*
 * A view that injects the signals for jailing a player and for unjailing a player to home, so
 * holders of the view can dispatch them.
 */
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;

namespace Assets.Tests.Brarerix.ServerMock
{
    public class TestServerCaller : View
    {
        #region JailSignals

        [Inject]
        public JailPlayerSignal JailPlayerSignal { get; set; }

        [Inject]
        public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; set; }

        #endregion
    }
}
