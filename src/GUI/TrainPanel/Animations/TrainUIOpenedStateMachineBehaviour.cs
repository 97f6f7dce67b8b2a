/*
 * Marks the train UI's opened animator state and inherits all behaviour from BasicAnimationState
 * unchanged.
 */
using BoardKings.Utils.Animation;
using strange.extensions.signal.impl;
using UnityEngine;
using static MideRel.JellyTween.Base.Easing;
using MideRel.JellyTween.Base;

namespace BoardKings.GUI.TrainPanel.Animations
{
	public class TrainUIOpenedStateMachineBehaviour : BasicAnimationState
	{
	}
}
