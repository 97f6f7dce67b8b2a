/*
 * Mediator for the dependency building quest bubble. All behaviour comes from the base dependency
 * mediator; this class only hands it the injected view.
 */
namespace BoardKings.Quests
{
    using BoardKings.Board.Signals;
    using BoardKings.Building;
    using BoardKings.Building.Signals;
    using BoardKings.Economy;
    using BoardKings.GameCamera;
    using BoardKings.GUI.UICanvas;
    using BoardKings.Landmarks.Data;
    using BoardKings.LoginSettings;
    using BoardKings.Police;
    using BoardKings.Quests.Signals;
    using strange.extensions.signal.api;
    using UnityEngine;

    public class DependencyBuildingQuestMediator : BaseDependencyBuildingQuestMediator
    {
        #region Injectors  
        [Inject]
        public DependencyBuildingQuestView MediatedDependencyBuildingQuestView { get; private set; }
        #endregion

        #region Memmbers
        /// <summary>
        /// The base mediators reach the view only through this property.
        /// </summary>
        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return MediatedDependencyBuildingQuestView; }
        }
        #endregion
    }
}
