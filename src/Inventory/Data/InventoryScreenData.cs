/*
 * Holds the display state for each inventory slot on the inventory screen. The avatar and dice
 * element types each get parallel arrays of sprite, new, selected and available flags, sized to
 * that type's count. Avatars also get duplicate counts and tint sprites.
 */
using BoardKings.GUI.InventoryPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Inventory.Data {

	public class InventoryElementCommonCollectionData {

		/// <summary>
		/// Array with element sprite for each item
		/// </summary>
		public Sprite[] FlatImage;
		/// <summary>
		/// Flag for mark element as new
		/// </summary>
		public bool[] IsNew;
		/// <summary>
		/// Flag for selected element
		/// </summary>
		public bool[] IsSelected;
		public bool[] IsAvailable;

		/// <summary>
		/// All four arrays get the same length, so one index addresses the same item in each; a
		/// count of zero gives empty arrays.
		/// </summary>
		public InventoryElementCommonCollectionData(int count) {
			FlatImage = new Sprite[count];
			IsNew = new bool[count];
			IsSelected = new bool[count];
			IsAvailable = new bool[count];
		}
	}

	public class InventoryScreenData {

		public Dictionary<InventoryElementType, InventoryElementCommonCollectionData> CommonElementsData;

		public int[] AvatarsDuplicateCount;

		public Sprite[] AvatarsTint;

		public InventoryScreenData(int avatarsCount, int diceCount) {

			CommonElementsData = new Dictionary<InventoryElementType, InventoryElementCommonCollectionData>();

			// Only Avatars and Dice get entries, so any other enum value has no key in
			// CommonElementsData.
			IEnumerable<InventoryElementType> allElements = Enum.GetValues(typeof (InventoryElementType)).Cast<InventoryElementType>();
			foreach(var element in allElements) {
				if(element == InventoryElementType.Avatars) {
					CommonElementsData.Add(element, new InventoryElementCommonCollectionData(avatarsCount));
				}

				if(element == InventoryElementType.Dice) {
					CommonElementsData.Add(element, new InventoryElementCommonCollectionData(diceCount));
				}
			}

			// Sized by avatarsCount so it lines up index for index with the Avatars entry's
			// arrays.
			AvatarsDuplicateCount = new int[avatarsCount];
			AvatarsTint = new Sprite[avatarsCount];
		}
	}
}
