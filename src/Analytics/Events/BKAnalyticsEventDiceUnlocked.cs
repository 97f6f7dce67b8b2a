/*
 * Records a dice unlock with its theme, its item and how the popup was opened.
 */
using System.ComponentModel;

using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventDiceUnlocked : BaseBKAnalyticsSessionEvent
	{

		private const string TRIGGERED_BY_CLICK_NAME = "Click";

		private const string TRIGGERED_BY_AUTO_NAME = "AutoOnClose";

		private const string UNLOCKED_DICE_POPUP_ACTION_USE_NAME = "UseDice";

		private const string UNLOCKED_DICE_POPUP_ACTION_LATER_NAME = "Close";

		public string TriggeredBy;

		[JsonProperty("ThemeID"), DefaultValue(null)]
		public string ThemeId;
		[DefaultValue(null)]
		public string ItemId;
		[DefaultValue(null)]
		public string PopupActionTaken;

		/// <summary>
		/// A click-opened popup records Click and either UseDice or Close; an automatic one records
		/// AutoOnClose and leaves PopupActionTaken null.
		/// </summary>
		public BKAnalyticsEventDiceUnlocked (bool openedByClick, bool useDice, string themeId, string itemId)
			: base ("Dice_Unlock")
		{
			ThemeId = themeId;
			ItemId = itemId;
			if (openedByClick)
			{
				TriggeredBy = TRIGGERED_BY_CLICK_NAME;
				if (useDice)
				{
					PopupActionTaken = UNLOCKED_DICE_POPUP_ACTION_USE_NAME;
				}
				else
				{
					PopupActionTaken = UNLOCKED_DICE_POPUP_ACTION_LATER_NAME;
				}
			}
			else 
			{
				TriggeredBy = TRIGGERED_BY_AUTO_NAME;
			}
		}
	}
}
