/*
 * Drives the police car animator and raises OnPoliceDeployed with the landmark tile index each
 * time the car is shown.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System;
using MideRel.Extensions;


namespace BoardKings.Police
{
	public class LandmarkPoliceView : View
	{
		[SerializeField] private Animator _animator;

		public event Action<int> OnPoliceDeployed;
		
		private static readonly int ShowPoliceTriggerName = Animator.StringToHash("ShowPolice");
		private static readonly int PoliceAlreadyDeployedParamName = Animator.StringToHash("PoliceAlreadyDeployed");

		public void ShowHidePoliceCar(bool show, bool shouldPlayEnterAnimation, int landmarkTileIndex = -1)
		{
			// Skipping the enter animation is passed to the animator as police already being
			// deployed.
			bool policeAlreadyDeployed = !shouldPlayEnterAnimation;
			_animator.SetBool(PoliceAlreadyDeployedParamName, policeAlreadyDeployed);
			_animator.SetBool(ShowPoliceTriggerName, show);
			if (show)
			{
				// Fires on every show, including when the car was already deployed; the default
				// index is -1.
				OnPoliceDeployed.SafeInvoke(landmarkTileIndex);
			}

		}
	}
}
