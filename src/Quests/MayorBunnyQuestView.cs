/*
 * Shows the mayor upgrade bubble: the level label, the locked or unlocked content, the price
 * display and the buy-button colors. Setup stores UpgradeData. UpdateViewAvailability and the
 * one-argument UpdateAvailableFunds read it, so Setup has to run before them. Affordability colors
 * are cached, and they are reapplied only when the affordability value changes.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public class MayorBunnyQuestView : BaseBunnyQuestView
	{
		[SerializeField]
		private Text _levelText;

		[SerializeField]
		private GameObject _lockIcon;

		[SerializeField]
		private GameObject _regularContent;
		
		[SerializeField]
		private GameObject _lockedContent;

		[SerializeField]
		private Color _regularButtonColor;
		
		[SerializeField]
		private Color _regularButtonShineColor;
		
		[SerializeField]
		private Color _regularButtonTextColor;
		
		[SerializeField]
		private Color _gemsButtonColor;
		
		[SerializeField]
		private Color _gemsButtonShineColor;
		
		[SerializeField]
		private Color _gemButtonTextColor;
		
		[SerializeField]
		private Image _buttonImage;

		[SerializeField]
		private Image _buttonShineImage;
		
		[SerializeField]
		private RegularUpgradeListItemPricingSection _resourceDisplay;

		public BuildingUpgradeData UpgradeData { get; private set; }
		
		/// <summary>
		/// Holds the last affordability applied to the button, so a repeated call with the same
		/// value skips recoloring.
		/// </summary>
		private BuildingAffordableType _lastAffordability;

		public override void Setup(Building.BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
		{
			base.Setup(upgradeData, bunnyTransform, playerLevel);
			
			UpgradeData = upgradeData;
			
			SetLevelText(playerLevel);
			InternalSetup(bunnyTransform);
		}

		public void UpdateViewAffordability(BuildingAffordableType affordability)
		{
			if (_lastAffordability == affordability)
			{
				return;
			}

			_lastAffordability = affordability;
			// Only AffordableWithGems uses the gem palette; every other affordability value uses
			// the regular colors for the button, its shine and its text.
			var isGemAffordability = affordability == BuildingAffordableType.AffordableWithGems;
			
			_buttonImage.color = isGemAffordability ? _gemsButtonColor : _regularButtonColor;
			_buttonShineImage.color = isGemAffordability ? _gemsButtonShineColor : _regularButtonShineColor;
			_buyButtonText.color = isGemAffordability ? _gemButtonTextColor : _regularButtonTextColor;
		}
		
		public void UpdateViewAvailability(int currentProgress)
		{
			// The upgrade is unlocked once current progress reaches the target; for example, 3
			// with a target of 3 counts as met.
			var conditionsMet = currentProgress >= UpgradeData.TargetProgress;
			SetAvailability(conditionsMet);
		}

		public void UpdateAvailableFunds(BKResource availableFunds)
		{
			if (UpgradeData == null)
			{
				return;
			}
			
			UpdateAvailableFunds(UpgradeData.Price, availableFunds);
		}
		
		public void UpdateAvailableFunds(BKResource price, BKResource availableFunds)
		{
			_resourceDisplay.Populate(price, availableFunds);
		}

		/// <summary>
		/// Left empty, so base-class calls to ApplyColors change nothing on this view.
		/// </summary>
		protected override void ApplyColors(bool isEnabled)
		{
		}

		private void SetLevelText(int level)
		{
			// The label shows the level plus one, so a level of 0 is displayed as 1.
			_levelText.text = (level + 1).ToString();
		}

		private void SetAvailability(bool conditionsMet)
		{
			// When conditions are met, the level text and regular content are shown. Otherwise the
			// lock icon and locked content replace them.
			GameObjectUtils.SafeSetActive(_levelText.gameObject, conditionsMet);
			GameObjectUtils.SafeSetActive(_lockIcon, !conditionsMet);
			GameObjectUtils.SafeSetActive(_regularContent, conditionsMet);
			GameObjectUtils.SafeSetActive(_lockedContent, !conditionsMet);
		}
	}
}
