/*
 * When a local timer finishes counting, this command only dispatches the player-data-changed
 * signal so that its listeners refresh.
 */
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
    public class LocalTimerFinishedCountingCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }
        
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }


        public override void Execute()
        {
            PlayerDataChangedSignal.Dispatch();
        }
    }
}
