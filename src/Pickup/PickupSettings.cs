/*
 * Serializable pickup settings: prefab, item type, rotation, scale, and shadow size and
 * visibility.
 */
using System;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Pickup
{
	[Serializable]
	public class PickupSettings
	{
		public Vector3 Rotation;
		public Vector3 Scale;
		public GameObject Prefab;
		public PurchaseItemType PickupType;
		public Vector3 ShadowSize;
		public bool ShowShadow;
	}
}
