/*
 * Fills the inventory screen's avatar and dice slots from an InventoryScreenData. Each slot is
 * served by several parallel serialized arrays indexed by slot number, so the arrays for one item
 * type must be at least as long as the FlatImage data that fills them. EnableScreen switches
 * between the screen and the loading object, and AdjustUIToScreenSize scales every slot by the
 * inverse of the golden aspect ratio.
 */
using BoardKings.GUI.InventoryPanel;
using BoardKings.Inventory.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.Inventory
{
	public class InventoryScreenController : MonoBehaviour, IScreenUIAdjustable
	{
		[SerializeField]
		private GameObject _screenContainer;
		[SerializeField]
		private GameObject _loading;

		[SerializeField, Header("Avatars")]
		private Transform[] _avatarTransforms;
		[SerializeField]
		private Image[] _avatarImages;
		[SerializeField]
		private GameObject[] _selectedAvatarBackground;
		[SerializeField]
		private GameObject[] _avatarNewTexts;
		[SerializeField]
		private Text[] _avatarsDuplicateTexts;
		[SerializeField]
		private Image[] _avatarsTints;

		[SerializeField, Header("Dice")]
		private Transform[] _diceTransforms;
		[SerializeField]
		private Image[] _diceImages;
		[SerializeField]
		private GameObject[] _diceNewTexts;
		[SerializeField]
		private GameObject[] _selectedDiceBackground;
		[SerializeField]
		private GameObject[] _diceLocks;

		[SerializeField, Header("Visuals")]
		private Color _disabledColor = new Color32(0, 0, 0, 15);

		public Image[] AvatarImages { get { return _avatarImages; } }
		public int AvatarsCount { get { return _avatarImages.Length; } }
		public int DiceCount { get { return _diceImages.Length; } }

		/// <summary>
		/// Example: a GoldenAspectRatio of 1.25 gives a scale of 0.8 on x and y, while z stays 1.
		/// </summary>
		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			float scaleInAspectRatio = 1 / canvasScreenManager.GoldenAspectRatio;

			foreach (var transform in _avatarTransforms)
			{
				transform.localScale = new Vector3(scaleInAspectRatio, scaleInAspectRatio, 1);
			}

			foreach (var transform in _diceTransforms)
			{
				transform.localScale = new Vector3(scaleInAspectRatio, scaleInAspectRatio, 1);
			}
		}

		/// <summary>
		/// The container and the loading object are always set to opposite states.
		/// </summary>
		public void EnableScreen(bool enable)
		{
			_screenContainer.SafeSetActive(enable);
			_loading.SafeSetActive(!enable);
		}

		/// <summary>
		/// For each element type the matching avatar or dice arrays are picked, and any type other
		/// than Avatar uses the dice arrays. Each slot then gets its sprite, a white or disabled
		/// tint, and its selected and new markers before its type-specific details.
		/// </summary>
		public void PopulateScreen(InventoryScreenData screenData)
		{
			var commonElementsData = screenData.CommonElementsData;

			foreach (var elementTypeAndCollectedData in commonElementsData)
			{
				var inventoryElementType = elementTypeAndCollectedData.Key;
				var inventoryElementCommonCollectionData = elementTypeAndCollectedData.Value;

				var itemImages = inventoryElementType == InventoryElementType.Avatar ? _avatarImages : _diceImages;
				var selectedItemBackground = inventoryElementType == InventoryElementType.Avatar ? _selectedAvatarBackground : _selectedDiceBackground;
				var newItemText = inventoryElementType == InventoryElementType.Avatar ? _avatarNewTexts : _diceNewTexts;
				for (int i = 0; i < inventoryElementCommonCollectionData.FlatImage.Length; i++)
				{
					int j = i;
					var isItemAvailable = commonElementsData[inventoryElementType].IsAvailable[j];
					bool isSelected = commonElementsData[inventoryElementType].IsSelected[j];
					bool isNew = commonElementsData[inventoryElementType].IsNew[j];
					itemImages[j].sprite = inventoryElementCommonCollectionData.FlatImage[j];
					itemImages[j].color = isItemAvailable ? Color.white : _disabledColor;
					selectedItemBackground[j].SafeSetActive(isSelected);
					newItemText[j].SafeSetActive(isNew);

					if (inventoryElementType == InventoryElementType.Avatar)
					{
						PopulateAvatarSpecificDetails(screenData, i, isSelected);
					}

					if (inventoryElementType == InventoryElementType.Dice)
					{
						PopulateDiceSpecificDetails(i, isItemAvailable);
					}
				}
			}
		}

		/// <summary>
		/// The tint overlay is shown only when a sprite exists for the slot. The duplicate count
		/// appears only above 1, so 3 shows as "x3", and its outlines are on only for the selected
		/// avatar.
		/// </summary>
		private void PopulateAvatarSpecificDetails(InventoryScreenData screenData, int index, bool isSelected)
		{
			var isTintAvailable = screenData.AvatarsTint[index] != null;
			_avatarsTints[index].enabled = isTintAvailable;
			if (isTintAvailable)
			{
				_avatarsTints[index].sprite = screenData.AvatarsTint[index];
			}

			var duplicateCount = screenData.AvatarsDuplicateCount[index];
			_avatarsDuplicateTexts[index].enabled = duplicateCount > 1;
			_avatarsDuplicateTexts[index].text = "x" + duplicateCount;
			var outlines = _avatarsDuplicateTexts[index].GetComponents<Outline>();
			if (outlines == null)
			{
				return;
			}

			outlines.ForEach(outline =>
			{
				outline.enabled = isSelected;
			});
		}

		/// <summary>
		/// The lock is shown exactly when the dice is unavailable.
		/// </summary>
		private void PopulateDiceSpecificDetails(int index, bool isAvailable)
		{
			_diceLocks[index].SafeSetActive(isAvailable == false);
		}

	}
}
