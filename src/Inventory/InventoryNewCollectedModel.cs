/*
 * Tracks which inventory items are newly collected in an InventoryNewCollectedData. Initialize
 * restores that data, and every addition writes it back through LanviTor under the same key. Each
 * addition or reset dispatches CollectionChanged, which exists only once the PostConstruct
 * Initialize has run.
 */
using BoardKings.Inventory.Data;
using MideRel.SaveManger;
using MideRel.Utils;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.Inventory
{
	/// <summary>
	/// Inventory model that describes the new (collected) items in the inventory, like new avatars, dice or themes
	/// </summary>
	public class InventoryNewCollectedModel : IInventoryNewCollectedModel
	{
		private const string NEW_COLLECTED_DATA_PREFS_KEY = "NewCollectedInventoryItems";

		private InventoryNewCollectedData _inventoryNewCollectedData;

		public InventoryNewCollectedModel() {}

		public Signal CollectionChanged { get; private set; }

		/// <summary>
		/// An empty or missing saved value starts fresh data; otherwise the value is deserialized
		/// and passed through the copy constructor, which replaces null lists.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			CollectionChanged = new Signal();

			//load the data from disk or set it as initial data
			var savedData = LanviTor.Load(NEW_COLLECTED_DATA_PREFS_KEY, string.Empty);
			if (string.IsNullOrEmpty(savedData))
			{
				_inventoryNewCollectedData = new InventoryNewCollectedData();
				return;
			}

			var dataFromDisk = JsonUtil.Deserialize<InventoryNewCollectedData>(savedData);
			_inventoryNewCollectedData = new InventoryNewCollectedData(dataFromDisk);
		}
		
		public int GetNewCollectedCount()
		{
			return _inventoryNewCollectedData.GetAllCount();
		}

		public void AddNewAvatar(int avatarId)
		{
			_inventoryNewCollectedData.AddNewAvatar(avatarId);
			NewItemCollected();
		}

		public void AddNewDice(int diceId)
		{
			_inventoryNewCollectedData.AddNewDice(diceId);
			NewItemCollected();
		}

		public void NewThemeAdded()
		{
			_inventoryNewCollectedData.NewThemeAdded();
			NewItemCollected();
		}

		public bool IsAvatarNew(int avatarId)
		{
			return _inventoryNewCollectedData.IsAvatarNew(avatarId);
		}

		public bool IsDiceNew(int diceId)
		{
			return _inventoryNewCollectedData.IsDiceNew(diceId);
		}

		/// <summary>
		/// Deletes the saved key as well, so the next Initialize also starts from fresh data.
		/// </summary>
		public void ResetAllItems()
		{
			LanviTor.DeleteKey(NEW_COLLECTED_DATA_PREFS_KEY, false);
			_inventoryNewCollectedData = new InventoryNewCollectedData();
			CollectionChanged.Dispatch();
		}

		/// <summary>
		/// Listeners are signalled before the data is saved.
		/// </summary>
		private void NewItemCollected()
		{
			CollectionChanged.Dispatch();
			SaveToDisk();
		}

		private void SaveToDisk()
		{
			LanviTor.SaveObject(NEW_COLLECTED_DATA_PREFS_KEY, _inventoryNewCollectedData, false);
		}
	}
}
