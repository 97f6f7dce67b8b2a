/*
 * Initializes the train, bunny, camera and time cutscene subsystems in that fixed order, all
 * inside one synchronous command.
 */
using BoardKings.Cutscenes.Subsystems;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class InitializeCutsceneSubsystemsCommand : Command
	{
		public InitializeCutsceneSubsystemsCommand () { }

		#region Dependencies

		[Inject]
		public ITrainCutsceneSubsystem TrainCutsceneSubsystem { get; private set; }
        [Inject]
        public IBunnyCutsceneSubsystem BunnyCutsceneSubsystem { get; private set; }
        [Inject]
        public ICameraCutsceneSubsystem CameraCutsceneSubsystem { get; private set; }
		[Inject]
		public ITimeCutsceneSubsystem TimeCutsceneSubsystem { get; private set; }

		#endregion Dependencies

		public override void Execute()
		{
			// The command is never retained, so it counts as finished as soon as these four
			// Initialize calls return.
			TrainCutsceneSubsystem.Initialize ();
            BunnyCutsceneSubsystem.Initialize();
            CameraCutsceneSubsystem.Initialize();
			TimeCutsceneSubsystem.Initialize();
		}
	}
}
