/*
 * Handles a building upgrade request by checking the quest's affordability and either sending the
 * upgrade to the game server or giving up. IsProcessingQuest on PlayerEngagementService acts as a
 * guard: a request made while it is set is ignored, and it is set before the check. Here it is
 * cleared only when the upgrade is not affordable.
 */
using BoardKings.Audio.SFX;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Quests;
using strange.extensions.command.impl;
using BoardKings.Services;

namespace BoardKings.Building.Commands
{
	public class RequestBuildingUpgradeCommand : Command
	{
		#region Dependancies

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }

		[Inject]
		public BuildingUpgradeRequestContext ParamContext { get; private set; }

		#endregion Dependancies

		#region Strange

		public override void Execute()
		{
			// Ignores the request while another quest is being processed, so repeated taps cannot
			// send duplicate requests.
			if (PlayerEngagementService.IsProcessingQuest)
			{
				return;
			}
			PlayerEngagementService.IsProcessingQuest = true;

			BuildingAffordableType buildingAffordableType = QuestModel.GetUpgradeAffordability(ParamContext.QuestData);
			switch (buildingAffordableType)
			{
				case BuildingAffordableType.Affordable:
					SFXManager.Play("TapClick", false, null);
					// Passing null as the gauge fill marks a purchase paid fully with the player's
					// own resources.
					GameServerMediatorService.RequestBuildingUpgrade(ParamContext, ParamContext.VisualPrice, null);
					break;

				case BuildingAffordableType.AffordableWithGems:
					// Rates the keys the player holds against the quest price's keys and truncates
					// the ratio to an int before sending it.
					int missingGemsGaugeFill = (int)LoginSettingsModel.GetMissingGemsRatio(ResourcesModel.Keys, ParamContext.QuestData.Price.Keys);
					GameServerMediatorService.RequestBuildingUpgrade(ParamContext, ParamContext.VisualPrice, missingGemsGaugeFill);
					break;

				case BuildingAffordableType.NotAffordable:
					// Releases the guard because no request is sent, so a later request can run.
					PlayerEngagementService.IsProcessingQuest = false;
					break;
			}
		}

		#endregion Strange
	}
}
