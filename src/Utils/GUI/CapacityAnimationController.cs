/*
 * Shows a row of icons under _root. beforeCount icons appear at once, and additionCount new ones
 * scale in along _animationCurve after _revealDelayTime. Play first stops any previous run, which
 * resolves that run's promise, then removes old clones except the template, optionally swaps
 * sprites and clones the template. All reveal routines share one promise: the first to finish
 * resolves it, and later ones find it already cleared.
 */
using MideRel.Coroutines;
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
	public class CapacityAnimationController : MonoBehaviour
	{
		[SerializeField] private GameObject _iconPrefab;
		[SerializeField] private Image _iconImage;
		[SerializeField] private Image _baseImage;
		[SerializeField] private RectTransform _root;
		[SerializeField] private float _newRevealTime;
		[SerializeField] private float _revealDelayTime;
		[SerializeField] private AnimationCurve _animationCurve;

		private Promise _currentPlayPromise;
		private readonly List<Coroutine> _runningRoutines = new List<Coroutine>();

		public IPromise Play(int beforeCount, int additionCount, Sprite targetImage = null,
			Sprite baseTargetImage = null)
		{
			Stop();
			_currentPlayPromise = new Promise();

			SetSprite(_iconImage, targetImage);
			SetSprite(_baseImage, baseTargetImage);

			// The template itself stays hidden; CreateImage activates each clone.
			_iconPrefab.SafeSetActive(false);

			// Removing the rest..
			foreach (Transform child in _root)
			{
				if (child == _iconPrefab.transform)
				{
					continue;
				}

				// Deactivating first hides the icon at once, because Destroy only takes effect
				// later in the frame.
				child.gameObject.SetActive(false);
				Destroy(child.gameObject);
			}

			// Create before
			for (int i = 0; i < beforeCount; i++)
			{
				CreateImage();
			}

			// Create addition
			for (int i = 0; i < additionCount; i++)
			{
				var createdImage = CreateImage();

				var newRoutine = StartCoroutine(ScaleIt(createdImage));
				_runningRoutines.Add(newRoutine);
			}

			// With additionCount 0, no routine would resolve this promise, so it is resolved here.
			var playPromise = _currentPlayPromise;
			if (additionCount <= 0)
			{
				ResolvePlay(true);
			}

			// Returns the local copy because ResolvePlay may already have set _currentPlayPromise
			// to null.
			return playPromise;
		}

		private void SetSprite(Image prefabImage, Sprite baseTargetImage)
		{
			if (baseTargetImage != null)
			{
				prefabImage.sprite = baseTargetImage;
			}
		}

		public void Stop()
		{
			foreach (var runningRoutine in _runningRoutines)
			{
				StopCoroutine(runningRoutine);
			}

			_runningRoutines.Clear();
			// Stopping resolves the pending promise rather than rejecting it, so callers of an
			// interrupted Play carry on.
			ResolvePlay(true);
		}

		private Image CreateImage()
		{
			var clone = Instantiate(_iconPrefab, _root, false) as GameObject;
			clone.SafeSetActive(true);

			// The icon's Image is taken from the clone's first child if it has one, otherwise from
			// the clone itself.
			if (clone.transform.childCount == 0)
			{
				return clone.GetComponent<Image>();
			}

			var childImage = clone.transform.GetChild(0);
			return childImage.GetComponent<Image>();
		}

		private IEnumerator ScaleIt(Image target)
		{
			float time = 0;
			// New icons start at zero scale so they stay hidden during the reveal delay.
			target.rectTransform.localScale = Vector3.zero;

			yield return new WaitForSeconds(_revealDelayTime);

			while (time < _newRevealTime)
			{
				var normalizedTime = Mathf.InverseLerp(0, _newRevealTime, time);
				target.rectTransform.localScale = _animationCurve.Evaluate(normalizedTime) * Vector3.one;

				time += Time.deltaTime;
				yield return null;
			}

			// The loop ends before normalized time reaches 1, so the curve's end value is applied
			// explicitly here.
			target.rectTransform.localScale = _animationCurve.Evaluate(1f) * Vector3.one;

			ResolvePlay(true);
		}

		/// <summary>
		/// Settles the current promise at most once; a null or already settled promise is ignored.
		/// </summary>
		private void ResolvePlay(bool isFinished)
		{
			if (_currentPlayPromise == null)
			{
				return;
			}

			if (_currentPlayPromise.CurState != PromiseState.Pending)
			{
				return;
			}

			if (isFinished)
			{
				_currentPlayPromise.Resolve();
			}
			else
			{
				_currentPlayPromise.Reject(new Exception("Have to stop this animation"));
			}

			_currentPlayPromise = null;
		}
	}
}
