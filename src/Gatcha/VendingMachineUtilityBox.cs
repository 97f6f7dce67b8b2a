/*
 * Shows the icon matching a utility box's item type: Keys turns on the coin object, Energy the
 * dice object and Cop the police object.
 */
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Gatcha
{
	public class VendingMachineUtilityBox : MonoBehaviour 
	{
		#region Serialized Fields
		#pragma warning disable 0649

		[SerializeField] private GameObject _coin;
		[SerializeField] private GameObject _dice;
		[SerializeField] private GameObject _police;

		#pragma warning restore 0649
		#endregion

		public void InitilizeUtilityBoxType(GatchaContentsData content)
		{	
			// Only activates; objects already active stay on, and any other item type shows
			// nothing.
			switch (content.ItemType)
			{
			case PurchaseItemType.Keys:
				this._coin.SetActive(true);
				break;
			case PurchaseItemType.Energy:
				this._dice.SetActive(true);
				break;
			case PurchaseItemType.Cop:
				this._police.SetActive(true);
				break;
			}
		}
	}
}
