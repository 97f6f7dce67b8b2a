/*
 * Handles cutscene delay actions by holding the coroutine for the action's Delay seconds while the
 * subsystem is marked busy.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;
using BoardKings.Cutscenes.Action;

namespace BoardKings.Cutscenes.Subsystems
{
    public class TimeCutsceneSubsystem : BaseCutsceneSubsystem, ITimeCutsceneSubsystem
    {
		public override GeneralCutsceneActionType CutsceneSubsystemType { get { return GeneralCutsceneActionType.TimeAction; } }

		public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
		{
			var delayAction = action as DelayCutsceneAction;
			// Non-delay actions, and actions arriving while a delay is running, are ignored, so
			// overlapping delays do not stack.
			if (delayAction == null || IsWorking)
			{
				yield break;
			}

			IsWorking = true;
			yield return new WaitForSeconds(delayAction.Delay);
			IsWorking = false;
		}
    }
}
