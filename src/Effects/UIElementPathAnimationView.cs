/*
 * Moves a RectTransform through each path section in turn inside a coroutine and resolves the
 * returned promise when the last section's delay ends. During the animation the element is
 * reparented under this view, and its old parent is restored afterwards. Each section interpolates
 * from wherever the element stood when the section began toward the end object's current world
 * position. The easing curve shapes that progress, the offset curve adds a vertical arc, and z is
 * pinned to 1. Progress callbacks are throttled to one per frequency interval.
 */
namespace BoardKings.Effects
{
	using RSG;
	using System;
	using System.Collections;
	using strange.extensions.mediation.impl;
	using UnityEngine;

	//View for UI Elements that should animate along a defined path to target destination
	public class UIElementPathAnimationView: View
	{
		public IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone) {
			var animateUIElementPromise = new Promise();
			// Null data resolves at once, so callers chained on the promise still continue.
			if (animationData == null) {
				animateUIElementPromise.Resolve();
				return animateUIElementPromise;
			}
      
			StartCoroutine(AnimateElementOnPath(animationData, animateUIElementPromise, onSectionDone));

			return animateUIElementPromise;
		}

		private IEnumerator AnimateElementOnPath(UIElementPathAnimationData animationData, Promise animateUIElementPromise,
			Action<int> onSectionDone) {
			
			var uiElement = animationData.UIElement;
			var uiPath = animationData.UIPath;
			// Setting Transform.parent keeps the world position, so the element does not jump when
			// it moves under this view and back.
			var previousParent = uiElement.parent;
			uiElement.parent = gameObject.transform;
      
			if (uiPath != null) {
				for (var i = 0; i < uiPath.Length; i++) {
					// Yielding the nested enumerator makes this coroutine wait until the section
					// finishes before reporting it and applying the delay.
					yield return AnimateElementOnPathSection(uiElement, uiPath[i]);
					if (onSectionDone != null) {
						// Receives the zero-based section index, before that section's
						// DelayBeforeNextSection wait.
						onSectionDone(i);
					}

					yield return new WaitForSeconds(uiPath[i].DelayBeforeNextSection);
				}
			}
			
			uiElement.parent = previousParent;
      animateUIElementPromise.Resolve();
		}

		private IEnumerator AnimateElementOnPathSection(RectTransform uiElement, AnimationPathItem pathSection) {
			var time = 0f;
			// Captured per section, so each section starts where the previous one ended rather
			// than at the original position.
			var startingPosition = uiElement.position;
			var previousProgressionValue = 0f;
			while (time < pathSection.AnimationDuration) {
				// Time advances before sampling, so the first frame is already past 0 and the last
				// fraction can exceed 1 by up to one frame. With a duration of 0 the loop never
				// runs and the element does not move.
				time += Time.deltaTime;
				var timeFraction = time / pathSection.AnimationDuration;
				var nextPosition = CalculateNextPosition(startingPosition, pathSection, timeFraction);
				uiElement.position = nextPosition;
				
				if (pathSection.NotifyProgression) {
					var shouldNotify = CalculateIfShouldNotify(pathSection.ProgressionNotificiationFrequency, timeFraction - previousProgressionValue);
					if (shouldNotify) {
						// Snaps the marker down to the last whole interval. With frequency 0.25
						// and a fraction of 0.27, the marker becomes 0.25, so the next
						// notification waits until the fraction reaches 0.5.
						previousProgressionValue =
							timeFraction - (timeFraction % pathSection.ProgressionNotificiationFrequency);
						if (pathSection.OnSectionProgression != null) {

							// The callback gets the actual fraction, such as 0.27, not the snapped
							// boundary.
							pathSection.OnSectionProgression(timeFraction);
						}
					}
				}

				yield return null;
			}
		}

		private bool CalculateIfShouldNotify(float frequency, float timePassedFromLastNotification) {
			// True once at least one full frequency interval has passed since the last snapped
			// marker.
			if (timePassedFromLastNotification / frequency >= 1) {
				return true;
			}
			return false;
		}

		private Vector3 CalculateNextPosition(Vector3 startingPosition, AnimationPathItem pathSection,
			float timeFraction) {
			var yOffsetCurveValue = pathSection.YAxisOffsetCurve.Evaluate(timeFraction);
			var progressEasingCurveValue = pathSection.ProgressEasingCurve.Evaluate(timeFraction);
			// The end position is read every frame, so a moving EndPoint is followed.
			var lerpTarget = Vector3.Lerp(startingPosition, pathSection.EndPoint.transform.position, progressEasingCurveValue);

			var target = new Vector3(lerpTarget.x, lerpTarget.y + (yOffsetCurveValue * pathSection.YOffsetMultiplier), 1f);
			return target;
		}
	}
}
