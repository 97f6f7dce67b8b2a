/*
 * Spawns pooled resource objects at a purchase's world position and flies each one toward its
 * type's destination along the configured curves. When every object of a purchase has arrived, it
 * bounces the destination UI. Each purchase context keeps its own count of flights still running,
 * which completion callbacks decrement and WaitForAllCoroutines polls. The latest context and its
 * normalized count are shared fields that each StartAnimate overwrites. Initialize builds the
 * pools, and UICamera must be set before StartAnimate, because spawning and flight offsets read
 * it.
 */
namespace BoardKings.Effects
{
	using GUI;
	using GUI.Shop.Communication.Signals;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using strange.extensions.mediation.impl;
	using strange.extensions.signal.impl;
	using UnityEngine;
	using Object = UnityEngine.Object;
	using Random = UnityEngine.Random;

	public class UIResourcesAnimationView: View
	{
		/// <summary>
		/// Seconds before the start particle instance is destroyed.
		/// </summary>
		private const float PARTICLES_LIFESPAN = 3f;
		private const float UI_ANIMATION_DURATION = 0.6f;
		/// <summary>
		/// Spawn spread radius is drawn between 40% and 100% of the computed maximum radius.
		/// </summary>
		private const float START_RANDOM_RADIUS_PERCENTAGE = 0.4f;
		
		[Header("ANIMATION SETTINGS")]
		[SerializeField] private UIResourceAnimationData _diceAnimationData;
		[SerializeField] private UIResourceAnimationData _coinAnimationData;
		[SerializeField] private UIResourceAnimationData _gemAnimationData;
		[SerializeField] private UIResourceAnimationData _themeAnimationData;

		/// <summary>
		/// A value from 0 to 1 that picks the spread radius. Every flight reads it at spawn time,
		/// and the latest StartAnimate overwrites it.
		/// </summary>
		private float _resourcesCountNormalized;

		/// <summary>
		/// The most recent purchase. The spawn helpers read its WorldPosition and Type.
		/// </summary>
		private ShopResourceBoughtSignalContext _signalContext;
		
		/// <summary>
		/// Kept so that a new bounce can stop one still in progress.
		/// </summary>
		private Coroutine _bounceCoroutine;

		private FastPool _diceResourcePool;
		private FastPool _coinResourcePool;
		private FastPool _gemResourcePool;
		private FastPool _themeResourcePool;
		private int _UIlayerIndex;

		/// <summary>
		/// Number of flights still running for each purchase. The entry is added at start and
		/// removed once it reaches zero.
		/// </summary>
		private Dictionary<ShopResourceBoughtSignalContext, int> _runningCoroutinesPerContext;

		public Camera UICamera { get; set; }
		public Signal ObjectReachedDestinationSignal {get; private set;}

		[PostConstruct]
		public void Initialize() {
			_diceResourcePool = CreatePool(BoardKings.GUI.ResourceChangeIndicator.ResourceType.Energy);
			_coinResourcePool = CreatePool(BoardKings.GUI.ResourceChangeIndicator.ResourceType.Keys);
			_gemResourcePool = CreatePool(BoardKings.GUI.ResourceChangeIndicator.ResourceType.Gems);
			_themeResourcePool = CreatePool(BoardKings.GUI.ResourceChangeIndicator.ResourceType.Theme);
			// The layer index applied to spawned objects in UpdateObjectLayer.
			_UIlayerIndex = LayerMask.NameToLayer("UI");
			_runningCoroutinesPerContext = new Dictionary<ShopResourceBoughtSignalContext, int>();
			ObjectReachedDestinationSignal = new Signal();
		}

		private FastPool CreatePool(BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType) {
			var _data = GetAnimationData(itemType);
			var prefab = _data.Prefab;
			var pool = FastPoolManager.GetPool(prefab);
			pool.WarmOnLoad = true;
			pool.ParentOnCache = true;
			// Set to MaxResources, the most objects one purchase can spawn after clamping.
			pool.PreloadCount = _data.MaxResources;
			pool.Init(FastPoolManager.Instance.transform);
			return pool;
		}

		public void StartAnimate(ShopResourceBoughtSignalContext signalContext) {
			if (signalContext == null) {
				return;
			}

			var animationData = GetAnimationData(signalContext.Type);
			// Dictionary.Add throws if this context object is already running, so a context must
			// finish before it is started again.
			_runningCoroutinesPerContext.Add(signalContext, 0);
			_signalContext = signalContext;

			var minResources = animationData.MinResources;
			var maxResources = animationData.MaxResources;
			// With Min 5 and Max 30, a visual amount of 12 gives 12 objects and a normalized value
			// of (12-5)/25 = 0.28. An amount of 100 gives 30 objects (1.0), and an amount of 2
			// gives 5 objects (0.0).
			var resourceCount = (int) Mathf.Min(_signalContext.ResourceVisualAmount, maxResources);
			resourceCount = Mathf.Max(resourceCount, minResources);

			// Avoids dividing by zero when Min is not below Max.
			_resourcesCountNormalized = maxResources > minResources
				? (float) (resourceCount - minResources) / (maxResources - minResources)
				: 0f;

			// A zero delay spawns every object in one frame; any other value staggers the spawns
			// in a coroutine.
			if (animationData.StartDelay == 0f) {
				StartAnimationOnOneFrame(resourceCount);
			} else {
				StartCoroutine(StartAnimationDelayed(resourceCount));
			}
		}

		private void StartAnimationOnOneFrame(int count) {
			// Captured so that each flight's completion decrements this purchase's entry even if a
			// later purchase replaces _signalContext.
			var currentContext = _signalContext;
			var animationData = GetAnimationData(currentContext.Type);
			InitStartFX(animationData.FabStartParticals);

			for (var i = 0; i < count; i++) {
				var resource = InitPrefab(_signalContext.Type);
				// Null when the type has no pool. Such spawns are skipped and not counted.
				if (resource == null) {
					continue;
				}

				UpdateObjectLayer(resource);

				AnimateResource(resource, _signalContext.Type, animationData.ScaleModifier, currentContext);
				// With a zero duration, the completion callback runs inside AnimateResource and
				// decrements first, so the count briefly dips to -1 before this increment restores
				// it.
				_runningCoroutinesPerContext[currentContext]++;
			}

			// Started only after every spawn, so a count of zero cannot be mistaken for completion
			// partway through the burst.
			StartCoroutine(WaitForAllCoroutines(currentContext));
		}

		private IEnumerator StartAnimationDelayed(int count) {
			var context = _signalContext;
			var animationData = GetAnimationData(context.Type);
			var _minDelay = 0f;
			var _maxDelay = animationData.StartDelay;
			for (var i = 0; i < count; i++) {
				var resource = InitPrefab(_signalContext.Type);
				if (resource == null) {
					continue;
				}

				UpdateObjectLayer(resource);

				AnimateResource(resource, _signalContext.Type, animationData.ScaleModifier, context);
				_runningCoroutinesPerContext[context]++;
				// Waits a random 0 to StartDelay seconds after each spawn, including the last one.
				yield return new WaitForSeconds(Random.Range(_minDelay, _maxDelay));
			}

			// Started after the staggered loop, because early flights may land and take the count
			// to zero between spawns.
			StartCoroutine(WaitForAllCoroutines(context));
		}

		private IEnumerator WaitForAllCoroutines(ShopResourceBoughtSignalContext context) {
			while (_runningCoroutinesPerContext[context] > 0) {
				yield return null;
			}
			var animationData = GetAnimationData(context.Type);
			var targetUI = animationData.Destination;
			// Removing the entry lets the same context object be animated again later.
			_runningCoroutinesPerContext.Remove(context);
			// The destination bounces only after every object of this purchase has arrived.
			AnimateTargetUI(targetUI, context.Type);
		}
		
		private void InitStartFX(GameObject prefab) {
			if (prefab == null) {
				return;
			}

			var prefabParticles = InitPrefab(prefab);
			// The particle instance is not pooled; it is destroyed after PARTICLES_LIFESPAN
			// seconds.
			Destroy(prefabParticles, PARTICLES_LIFESPAN);
		}

		private FastPool GetPool(BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType) {
			switch (itemType) {
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Gems:
					return _gemResourcePool;
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Keys:
					return _coinResourcePool;
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Energy:
					return _diceResourcePool;
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Theme:
					return _themeResourcePool;
				default:
					// A type with no pool makes InitPrefab return null and DestroyPrefab fall back
					// to Destroy.
					return null;
			}
		}
		public UIResourceAnimationData GetAnimationData(BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType) {
			switch (itemType) {
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Gems:
					return _gemAnimationData;
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Keys:
					return _coinAnimationData;
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Energy:
					return _diceAnimationData;
				case BoardKings.GUI.ResourceChangeIndicator.ResourceType.Theme:
					return _themeAnimationData;
				default:
					// Unknown types fall back to the coin settings.
					return _coinAnimationData;
			}
		}
		private GameObject InitPrefab(GameObject prefab) {
			var position = _signalContext.WorldPosition;
			var rotation = Quaternion.LookRotation(UICamera.transform.forward);
			return Instantiate(prefab, position, rotation) as GameObject;
		}
		private AnimationResourceControl InitPrefab(BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType) {
			var pool = GetPool(itemType);
			if (pool != null) {
				var position = _signalContext.WorldPosition;
				var rotation = Quaternion.LookRotation(UICamera.transform.forward);
				return pool.FastInstantiate<AnimationResourceControl>(position, rotation);
			}
			return null;
		}

		private void UpdateObjectLayer(AnimationResourceControl resource) {
			// Moves the root, each body and each body's direct children to the UI layer, and
			// resets each body's scale to one. Deeper descendants keep their layer.
			resource.gameObject.layer = _UIlayerIndex;
			if(resource.ObjectBodies != null) {
				for (int i = 0; i < resource.ObjectBodies.Count; i++) {
					resource.ObjectBodies[i].gameObject.layer = _UIlayerIndex;
					resource.ObjectBodies[i].localScale = Vector3.one;
					foreach (Transform child in resource.ObjectBodies[i]) {
						child.gameObject.layer = _UIlayerIndex;
					}
				}
			} 
		}
		
		private void DestroyPrefab(AnimationResourceControl obj, BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType) {
			var pool = GetPool(itemType);
			if (pool != null) {
				pool.FastDestroy(obj);
			} else {
				Destroy(obj.gameObject);
			}
		}

		private void AnimateResource(AnimationResourceControl obj, BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType, float scaleModifier, ShopResourceBoughtSignalContext context) {
			var animationData = GetAnimationData(itemType);
			var targetUI = animationData.Destination;
			var startPos = obj.transform.position;
			var endPos = targetUI.position;
			var startScale = Vector3.one * animationData.ScaleStart * scaleModifier;
			var endScale = Vector3.one * animationData.ScaleEnd * scaleModifier;
			// Adds the same random offset, from -300 to 299 degrees, to all three axes.
			var startRot = animationData.RandomStartRotation ?
				obj.transform.eulerAngles + Vector3.one * Random.Range(-300, 300) :
				obj.transform.eulerAngles;
			// Ends with a spin of 100 to 999 degrees about Y, with a randomly chosen direction.
			var endRot = obj.transform.rotation.eulerAngles + Vector3.up * Random.Range(100, 1000) * (Random.Range(0f, 1f) > 0.5f ? -1f : 1f);

			var animationDuration = animationData.AnimationDuration - Random.Range(0f, animationData.AnimationDuration * animationData.DurationRandomness);
			// With MinRadius 0.3, MaxRadius 0.5 and a normalized value of 0.28, the maximum is
			// 0.356 and the spawn radius falls between 0.142 and 0.356.
			var maxRadius = Mathf.Lerp(animationData.MinRadius, animationData.MaxRadius, _resourcesCountNormalized);
			var randomRadius = Random.Range(maxRadius * START_RANDOM_RADIUS_PERCENTAGE, maxRadius);
			var startRandomRotationEuler = new Vector3(0, 0, Random.Range(0, 360));
			var startRandomRotation = Quaternion.Euler(startRandomRotationEuler);
			// A random point on a circle in the XY plane around the spawn point.
			var randomPos = startRandomRotation * Vector3.up * randomRadius;
			
			
			StartCoroutine(EveluateValue(animationDuration,
				(progress) => {
					// The type's settings are read again on every frame, so the curves come from
					// whatever settings are current.
					var currentAnimationData = GetAnimationData(itemType);
					var curveProgress = currentAnimationData.CurveAtoBProgress.Evaluate(progress);
					var curveRotation = currentAnimationData.CurveRotation.Evaluate(progress);
					var curveOffset = currentAnimationData.CurveTowardCameraOffset.Evaluate(progress);
					var curveScale = currentAnimationData.CurveScale.Evaluate(progress);
					var towardCameraOffset = (UICamera.transform.position - startPos).normalized * curveOffset;
					// Both the push toward the camera and the radial spread scale with the offset
					// curve, so with the default flat curve the object flies straight with no
					// spread.
					var finalOffset = towardCameraOffset + randomPos * curveOffset;
					// endPos was captured at spawn, so destination movement during the flight is
					// not followed.
					obj.transform.position = Vector3.Lerp(startPos, endPos, curveProgress) + finalOffset;
					obj.transform.localScale = Vector3.Lerp(startScale, endScale, curveProgress) * curveScale;
					obj.transform.eulerAngles = Vector3.Lerp(startRot, endRot, curveRotation);
				}, () => {
					// Completion returns the object to its pool, triggers the arrival sound
					// through the signal, and lowers the count that WaitForAllCoroutines watches.
					DestroyPrefab(obj, itemType);

					ObjectReachedDestinationSignal.Dispatch();
					_runningCoroutinesPerContext[context]--;
				}));
		}

		private void AnimateTargetUI(Transform target, BoardKings.GUI.ResourceChangeIndicator.ResourceType itemType) {
			if (_bounceCoroutine != null) {
				// A new bounce replaces the old one, starting from whatever scale the old one
				// reached.
				StopCoroutine(_bounceCoroutine);
			}

			_bounceCoroutine = StartCoroutine(EveluateValue(UI_ANIMATION_DURATION,
				(float progress) => {
					var animationData = GetAnimationData(itemType);
					var scaleMul = GetAnimationData(itemType).CurveTargetUIScale.Evaluate(progress);
					// Scale is 1 + curve × MaxTargetUIScaling. With the default linear curve and
					// 0.2, the target ends at 1.2, since the final call passes progress 1.
					target.localScale = Vector3.one * (1 + scaleMul * animationData.MaxTargetUIScaling);
				},
				() => {
				}));
		}
		
		private IEnumerator EveluateValue(float duration, Action<float> progressionFunc, Action onComplete) {
			var time = 0f;
			while (time < duration) {
				// Progress is computed before time advances, so the first call gets 0 and in-loop
				// values stay below 1. The explicit call with 1 after the loop guarantees the end
				// state, even for a zero duration.
				var progress = time / duration;
				time += Time.deltaTime;
				progressionFunc.Invoke(progress);
				yield return null;
			}

			progressionFunc.Invoke(1);
			onComplete.Invoke();
		}
	}
}
