/*
 * Marks the start of an instant login in the shared login context, recording whether the tutorial
 * was just finished and, in that case, keeping the avatar and name chosen during it.
 */
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Player;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
    public class StartInstantLoginCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public bool ParamFinishTutorial { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        public override void Execute()
        {
			LoginContext.PreTutorialLoginOccured = true;
			LoginContext.JustFinishedTutorial = ParamFinishTutorial;
			// Avatar and name are copied only when finishing the tutorial while the player model
			// is still flagged as on it.
			if(ParamFinishTutorial && PlayerModel.IsOnTutorial)
			{
				LoginContext.SelectedAvatarId = PlayerModel.AvatarId;
				LoginContext.ChosenPlayerName = PlayerModel.Name;
			}
        }
    }
}
