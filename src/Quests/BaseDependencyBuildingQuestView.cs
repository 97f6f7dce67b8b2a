/*
 * Building quest view with a progress gate. From the score and funds it picks one of three modes,
 * shows the regular content only when the progress condition is met, switches between the lock and
 * upgrade icons, and fills in the pricing section.
 */
using BoardKings.Economy;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public abstract class BaseDependencyBuildingQuestView : BaseBuildingQuestView
	{
		#region Inspector Variables
		[SerializeField]
		private DependencyQuestListItemPricingSection _resourceDisplay;

		[SerializeField]
		private RectTransform _regularQuestContent;

		[SerializeField]
		protected Image _lockIcon;

		[SerializeField]
		protected Image _upgradeIcon;

		[SerializeField]
		protected GameObject _bubbleRoot;
		#endregion

		#region Internal Variables
		protected bool _conditionsMet;
		#endregion

		public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore)
		{
			// QuestData and its UpgradeData must be set before funds are updated.
			BaseUpgradeQuestListItemData.Mode mode = GetDisplayMode(availableFunds, QuestData.UpgradeData.TargetProgress, currentScore);

			bool lastConditionsMet = _conditionsMet;

			_conditionsMet = mode != BaseUpgradeQuestListItemData.Mode.ConditionsUnmet;
			_regularQuestContent.gameObject.SetActive(_conditionsMet);

			// The icons are reapplied only when the met state flips.
			if (lastConditionsMet != _conditionsMet)
			{
				ApplyQuestIcon();
			}

			_resourceDisplay.Populate(mode, QuestData.UpgradeData.Price, availableFunds, QuestData.UpgradeData.TargetProgress, currentScore);
		}

		#region Quest
		private BaseUpgradeQuestListItemData.Mode GetDisplayMode(BKResource availableFunds, int requiredScore, int currentScore)
		{
			BaseUpgradeQuestListItemData.Mode mode;

			// Example: required 10 and current 7 give ConditionsUnmet whatever the funds; a score
			// of 12 gives Enabled if the price is affordable, and CannotAfford otherwise.
			if (currentScore < requiredScore)
			{
				mode = BaseUpgradeQuestListItemData.Mode.ConditionsUnmet;
			}
			else if (availableFunds.CanAfford(QuestData.UpgradeData.Price))
			{
				mode = BaseUpgradeQuestListItemData.Mode.Enabled;
			}
			else
			{
				mode = BaseUpgradeQuestListItemData.Mode.CannotAfford;
			}

			return mode;
		}
		#endregion
		#region Enable / Disable

		protected override void InternalEnableQuestView()
		{
			ApplyColors(isEnabled: true);
		}

		protected override void InternalDisableQuestView()
		{
			ApplyColors(isEnabled: false);

			// The buy button stays clickable while the view is disabled.
			_buyButton.interactable = true;
		}

		#endregion

		#region Quest

		protected override void ApplyQuestIcon()
		{
			_lockIcon.gameObject.SetActive(!_conditionsMet);
			_upgradeIcon.gameObject.SetActive(_conditionsMet);

			// The bubble root is switched on every time, whether the lock or the upgrade icon is
			// shown.
			_bubbleRoot.gameObject.SetActive(true);
		}

		#endregion

		#region Reset

		protected override void InternalReset()
		{
			base.InternalReset();
			// After a reset, the next update with its conditions met counts as a flip and
			// reapplies the icon.
			_conditionsMet = false;
		}

		#endregion
	}
}
