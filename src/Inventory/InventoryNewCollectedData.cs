/*
 * Plain record of the ids of newly collected avatars and dice plus a count of new themes, kept and
 * saved by InventoryNewCollectedModel.
 */
using System.Collections.Generic;

namespace BoardKings.Inventory
{
	/// <summary>
	/// A little model that holds inventory data for collected items - avatars, dice, themes
	/// </summary>
	public class InventoryNewCollectedData
	{
		public InventoryNewCollectedData()
		{
			NewAvatars = new List<int>();
			NewDice = new List<int>();
			NewThemesCount = 0;
		}

		/// <summary>
		/// Takes over the source's lists instead of copying them, and puts empty lists in place of
		/// null ones so later Add and Contains calls do not meet null.
		/// </summary>
		public InventoryNewCollectedData(InventoryNewCollectedData clone)
		{
			NewAvatars = clone.NewAvatars ?? new List<int>();
			NewDice = clone.NewDice ?? new List<int>();
			NewThemesCount = clone.NewThemesCount;
		}

		public List<int> NewAvatars { get; private set; }
		public List<int> NewDice { get; private set; }
		public int NewThemesCount { get; private set; }

		public void AddNewAvatar(int avatarId)
		{
			NewAvatars.Add(avatarId);
		}

		public void AddNewDice(int diceId)
		{
			NewDice.Add(diceId);
		}

		public void NewThemeAdded()
		{
			NewThemesCount++;
		}

		public bool IsAvatarNew(int avatarId)
		{
			return NewAvatars.Contains(avatarId);
		}

		public bool IsDiceNew(int diceId)
		{
			return NewDice.Contains(diceId);
		}

		/// <summary>
		/// Ids are not deduplicated, so the same id added twice counts twice.
		/// </summary>
		public int GetAllCount()
		{
			return NewAvatars.Count + NewDice.Count + NewThemesCount;
		}
	}
}
