using BoardKings.Game.StartupSequence.Commands;
using UnityEngine;

namespace BoardKings.Game.Commands
{
	/// <summary>
	/// The initial command to start a client session flow.
	/// </summary>
	public class StartCommand : BaseStartupCommand
	{
		protected override void InternalExecute(bool forceFail)
		{
			// A forced failure retains the command with no release, so the startup sequence stays
			// paused at this step.
			if(forceFail)
			{
				Retain ();
				return;
			}
		}
	}
}
