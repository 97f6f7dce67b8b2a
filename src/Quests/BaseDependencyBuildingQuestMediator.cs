/*
 * Rechecks building quest affordability whenever player data changes, passing the player's
 * resources and the active progression quest's current progress to the view.
 */
using BoardKings.Economy;
using BoardKings.Player.Signals;

namespace BoardKings.Quests
{
	public abstract class BaseDependencyBuildingQuestMediator : BaseBuildingQuestMediator
	{
		#region Mediator
		public override void OnRegister()
		{
			base.OnRegister();
			PlayerDataChangedSignal.AddListener(SetupViewAffordability);
		}

		public override void OnRemove()
		{
			PlayerDataChangedSignal.RemoveListener(SetupViewAffordability);
			base.OnRemove();
		}
		#endregion

		#region Quest
		protected override void UpdateViewAffordability()
		{
			// Skipped while the view is inactive or there is no active progression quest.
			if (!gameObject.activeInHierarchy || QuestModel.ActiveProgressionQuest == null)
			{
				return;
			}

			MediatedBaseBuildingQuestView.UpdateAvailableFunds(ResourcesModel.GetPlayerResourcesClone(), QuestModel.ActiveProgressionQuest.CurrentProgress);
		}
		#endregion
	}
}
