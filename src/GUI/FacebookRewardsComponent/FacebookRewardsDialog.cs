/*
 * Spawns a copy of the rewards view prefab under this object on Start. It relays the copy's
 * "before connecting" signal through its own BeforeConnectingToFacebookSignal, so callers can
 * listen without reaching the spawned view. SetVisibile toggles the spawned view's game object,
 * and OnDestroy detaches the relay. Each method returns early when nothing was spawned, which
 * happens when the prefab field is unset.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game.Session;
using BoardKings.Services;
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.FacebookRewardsComponent
{
	public class FacebookRewardsDialog : MonoBehaviour
	{
		[SerializeField] private FacebookRewardsComponentView _rewardsPrefab;

		private FacebookRewardsComponentView _prefab;

		public Signal BeforeConnectingToFacebookSignal = new Signal();

		public void Start()
		{
			if (!_rewardsPrefab) return;

			// Position is copied before parenting and scale is reset afterwards, because assigning
			// transform.parent keeps the world transform and would otherwise alter the local
			// scale.
			_prefab = Instantiate(_rewardsPrefab);

			_prefab.transform.position = transform.position;
			_prefab.transform.parent = transform;
			_prefab.transform.localScale = Vector3.one;

			_prefab.BeforeConnectingToFacebookSignal.AddListener(OnBeforeReconnectToFacebookSignal);
		}

		private void OnBeforeReconnectToFacebookSignal()
		{
			BeforeConnectingToFacebookSignal.Dispatch();
		}

		public void SetVisibile(bool visible)
		{
			if (!_prefab) return;
			_prefab.gameObject.SetActive(visible);
		}

		public void OnDestroy()
		{
			if (!_prefab) return;

			_prefab.BeforeConnectingToFacebookSignal.RemoveListener(OnBeforeReconnectToFacebookSignal);

			Destroy(_prefab);
			_prefab = null;
		}
	}
}
