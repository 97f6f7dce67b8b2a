/*
 * Shows a box price on the vending machine UI, with a currency icon beside it.
 */
namespace BoardKings.Gatcha
{
	using UnityEngine;
	using UnityEngine.UI;
	
	internal class VendingMachinePriceText : MonoBehaviour
	{
		private const string FREE = "FREE";
	
		#region Serialized Fields
		
		#pragma warning disable 0649
		[SerializeField]
		private Text _text;
		
		[SerializeField]
		private GameObject _icon;
		#pragma warning restore 0649

		#endregion
	
		public void SetIconVisible(bool visible)
		{
			this._icon.SetActive(visible);
		}

		public void SetPrice(int price)
		{
			// Any price of zero or below shows FREE with the icon hidden; a price of 25 shows "25"
			// with the icon.
			this._text.text = (price > 0) ? price.ToString() : FREE;
			this._icon.SetActive(price > 0);
		}
	}
}
