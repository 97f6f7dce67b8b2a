/*
 * Serializable settings for moving one RectTransform through an ordered list of path sections.
 * Each section has an end object, easing and vertical-offset curves, timing, and optional progress
 * callbacks.
 */
namespace BoardKings.Effects
{
	using System;
	using UnityEngine;

	[Serializable]
	public class UIElementPathAnimationData
	{
		public RectTransform UIElement;

		public AnimationPathItem[] UIPath;
	}

	[Serializable]
	public class AnimationPathItem
	{
		public GameObject EndPoint;
		/// <summary>
		/// The default flat curve evaluates to 0 everywhere, so a section has no vertical arc
		/// unless this curve is changed.
		/// </summary>
		public AnimationCurve YAxisOffsetCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
		public AnimationCurve ProgressEasingCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public float DelayBeforeNextSection;
		public float YOffsetMultiplier;
		public float AnimationDuration;
		
		public bool NotifyProgression;
		/// <summary>
		/// Measured in normalized section progress, not seconds: 0.25 means one notification per
		/// quarter of the section.
		/// </summary>
		public float ProgressionNotificiationFrequency;
		public Action<float> OnSectionProgression;
	}
}
