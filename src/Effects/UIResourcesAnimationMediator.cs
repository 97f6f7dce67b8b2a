/*
 * Connects shop purchases to the resource flight view. On each purchase it refreshes the view's
 * camera and starts the animation, and each time a resource arrives it plays one of two sounds at
 * random. Listeners are added in OnRegister and removed in OnRemove.
 */
namespace BoardKings.Effects
{
	using Audio.SFX;
	using GameCamera;
	using GUI;
	using GUI.Shop.Communication.Signals;
	using UnityEngine;
	using Utils.StrangeIOC;

	public class UIResourcesAnimationMediator: BaseMediator<UIResourcesAnimationView>
	{
		private readonly string[] _resourcesAddedSfx = new[] {"ResourceAdded1", "ResourceAdded2"};


		[Inject]
		public ISFXManager SFXManager {get; set;}

		[Inject]
		public IRootCameraController RootCameraController {get; set;}

		[Inject]
		public ShopResourceBoughtSignal ShopResourceBoughtSignal {get; set;}


		public override void OnRegister() {
			base.OnRegister();
			ShopResourceBoughtSignal.AddListener(OnShopResourceBought);
			// The camera is set here and again before each animation, so spawned objects are
			// always oriented by the current main UI camera.
			MediatedView.UICamera = RootCameraController.MainUICamera;
			MediatedView.ObjectReachedDestinationSignal.AddListener(OnObjectReachingDestination);
		}

		private void OnShopResourceBought(ShopResourceBoughtSignalContext signalContext) {
			MediatedView.UICamera = RootCameraController.MainUICamera;
			MediatedView.StartAnimate(signalContext);
		}
		private void OnObjectReachingDestination() {
			// The integer Random.Range excludes its maximum, so the index is 0 or 1.
			var sfxNameIndex = Random.Range(0, _resourcesAddedSfx.Length);
			var sfxName = _resourcesAddedSfx[sfxNameIndex];
			SFXManager.Play(sfxName);
		}

		public override void OnRemove() {
			MediatedView.ObjectReachedDestinationSignal.RemoveListener(OnObjectReachingDestination);
			ShopResourceBoughtSignal.RemoveListener(OnShopResourceBought);
			base.OnRemove();
		}
	}
}
