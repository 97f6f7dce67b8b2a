/*
 * Serializable bundle of a theme's box and mini-board objects, logo and name.
 */
using System;
using UnityEngine;

namespace BoardKings.Inventory {

	[Serializable]
	public class InventoryThemeBoxAssets {
		public GameObject Box;
		public GameObject MiniBoard;
		public Sprite Logo;
		public string ThemeName;
	}
}
