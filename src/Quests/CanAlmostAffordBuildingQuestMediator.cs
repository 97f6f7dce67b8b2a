/*
 * Binds the injected can-almost-afford view to both view properties that the base mediators read,
 * so the shared buy and price logic acts on the same bubble.
 */
using BoardKings.Building;
using UnityEngine;
namespace BoardKings.Quests
{
    public class CanAlmostAffordBuildingQuestMediator : BaseCanAlmostAffordBuildingQuestMediator
    {
        #region Injectors  
        [Inject]
        public CanAlmostAffordBuildingQuestView MediatedCanAlmostAffordBuildingQuestView { get; private set; }
        #endregion

        #region Members
        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return MediatedCanAlmostAffordBuildingQuestView; }
        }

        /// <summary>
        /// Returns the same object as MediatedBaseBuildingQuestView; the two properties must stay
        /// in agreement.
        /// </summary>
        protected override CanAlmostAffordBuildingQuestView CanAlmostAffordBuildingQuestView
        {
            get { return MediatedCanAlmostAffordBuildingQuestView; }
        }
        #endregion
    }
}
