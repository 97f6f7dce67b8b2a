/*
 * Mediates quick expansion quest views by treating every upgrade as affordable and sending the
 * view the player's resources with a score of 0.
 */
using BoardKings.Analytics;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Quests
{
	public class QuickExpansionQuestMediator : BaseBuildingQuestMediator
	{
		[Inject]
		public QuickExpansionQuestView MediatedBuildingQuestView { get; set; }

		protected override BaseBuildingQuestView MediatedBaseBuildingQuestView => MediatedBuildingQuestView;

		protected override void UpdateViewAffordability()
		{
			MediatedBuildingQuestView.UpdateAvailableFunds(ResourcesModel.GetPlayerResourcesClone(), 0);
		}
		
		/// <summary>
		/// Always true, so cost never blocks this quest type.
		/// </summary>
		protected override bool CanAffordUpgrade(BuildingUpgradeData upgradeData)
		{
			return true;
		}
	}
}
