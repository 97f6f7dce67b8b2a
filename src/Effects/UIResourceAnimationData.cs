/*
 * Per-resource-type tuning for the flying resource objects spawned by UIResourcesAnimationView. It
 * covers spawn stagger, prefab, destination, start particles, curves sampled over normalized
 * flight progress, scale range, object count bounds and spread radius.
 */
namespace BoardKings.Effects
{
	using System;
	using UnityEngine;

	[Serializable]
	public class UIResourceAnimationData
	{
		[Header("DURATION")]
		[Range(0, 1f)] public float StartDelay;
		/// <summary>
		/// The share of AnimationDuration that may be randomly removed. With 1s and 0.3, each
		/// flight lasts between 0.7s and 1s.
		/// </summary>
		[Range(0, 1f)] public float DurationRandomness;
		
		[Header("RESOURCE PREFABS")]
		public GameObject Prefab;

		[Header("DESTINATIONS")]
		public Transform Destination;

		[Header("FX")]
		public GameObject FabStartParticals;

		[Header("CURVES")]
		public AnimationCurve CurveTowardCameraOffset = AnimationCurve.Linear(0f, 0f, 1f, 0f);
		public AnimationCurve CurveScale = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		public AnimationCurve CurveAtoBProgress = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public AnimationCurve CurveRotation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public AnimationCurve CurveTargetUIScale = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public bool RandomStartRotation = true;
		[Range(0, 20f)] public float AnimationDuration = 1f;
		
		[Header("SCALE")]
		[Range(0f, 10f)] public float ScaleStart = 3f;
		[Range(0f, 10f)] public float ScaleEnd = 1f;
		public float ScaleModifier = 1f;
		public float MaxTargetUIScaling = 0.2f;
		
		/// <summary>
		/// The spawn count is clamped into [MinResources, MaxResources], and MaxResources also sets
		/// the pool's preload count.
		/// </summary>
		public int MaxResources = 30;
		public int MinResources = 5;

		/// <summary>
		/// The spread radius is lerped from MinRadius to MaxRadius by where the clamped count falls
		/// between MinResources and MaxResources.
		/// </summary>
		public float MaxRadius = 0.5f;
		public float MinRadius = 0.3f;
	}
}
