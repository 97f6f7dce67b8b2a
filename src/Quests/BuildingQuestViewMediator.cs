/*
 * Mediator for the plain building quest bubble. It supplies the injected view to the base mediator
 * and, whenever affordability is refreshed, pushes a copy of the player's resources into the view.
 */
using BoardKings.Building;
namespace BoardKings.Quests
{
    using BoardKings.Economy;

    public class BuildingQuestViewMediator : BaseBuildingQuestMediator
    {
        #region Injectors  
        [Inject]
        public virtual BuildingQuestView MediatedBuildingQuestView { get; private set; }
        #endregion

        #region Members
        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return MediatedBuildingQuestView; }
        } 
        #endregion

        protected override void UpdateViewAffordability()
        {
            MediatedBuildingQuestView.UpdateAvailableFunds(ResourcesModel.GetPlayerResourcesClone());
        }
    }
}
