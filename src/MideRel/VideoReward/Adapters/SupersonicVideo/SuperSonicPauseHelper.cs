/*
 * Turns Unity's focus and pause messages into four static events, one for each direction of each
 * message, so code that is not a MonoBehaviour can react to them. Because the events are static,
 * they fire from any instance of this component, and a subscriber stays referenced until it
 * removes itself.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace MideRel.VideoReward.Adapters.SupersonicVideo
{
	public class SuperSonicPauseHelper : MonoBehaviour
	{
		public static event Action ApplicationPaused;
		public static event Action ApplicationUnpaused;
		public static event Action ApplicationFocused;
		public static event Action ApplicationUnfocused;

		#region MonoBehaviour

		private void OnApplicationFocus(bool hasFocus)
		{
			if (hasFocus)
			{
				ApplicationFocused.SafeInvoke();
			}
			else
			{
				ApplicationUnfocused.SafeInvoke();
			}
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				ApplicationPaused.SafeInvoke();
			}
			else
			{
				ApplicationUnpaused.SafeInvoke();
			}
		}

		#endregion
	}
}
