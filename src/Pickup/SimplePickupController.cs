/*
 * Each InitializePickup moves the pickup, destroys any previous model and builds a new one from
 * the first settings entry for the type, placed under the model holder. Show and Hide toggle the
 * whole object.
 */
using System.Linq;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Pickup
{
	/// <summary>
	/// A resource pickup standing on a board tile: the model of its resource type, with an
	/// optional shadow.
	/// </summary>
	public class SimplePickupController : MonoBehaviour
	{
		[SerializeField] private PickupSettings[] _pickupSettings = new PickupSettings[0];
		[SerializeField] private Transform _modelHolder;
		[SerializeField] private Transform _shadow;

		private GameObject _model;

		public PurchaseItemType PickupType { get; private set; }

		public void InitializePickup(PurchaseItemType pickupType, Vector3 worldPosition, bool showShadow)
		{
			PickupType = pickupType;
			transform.position = worldPosition;

			// The controller can be initialized again, so the old model is removed first to keep
			// models from stacking.
			if (_model != null)
			{
				Destroy(_model);
				_model = null;
			}

			PickupSettings settings = _pickupSettings.FirstOrDefault(setting => setting != null && setting.PickupType == pickupType);
			// With no matching entry or prefab, the type and position still change, but no model
			// appears and the shadow is left as it was.
			if (settings == null || settings.Prefab == null)
			{
				return;
			}

			Transform holder = _modelHolder != null ? _modelHolder : transform;
			_model = Instantiate(settings.Prefab, holder) as GameObject;
			_model.transform.localPosition = Vector3.zero;
			_model.transform.localRotation = Quaternion.Euler(settings.Rotation);
			_model.transform.localScale = settings.Scale;

			if (_shadow != null)
			{
				// The shadow shows only when both the caller and the settings ask for it.
				_shadow.gameObject.SetActive(showShadow && settings.ShowShadow);
				_shadow.localScale = settings.ShadowSize;
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
