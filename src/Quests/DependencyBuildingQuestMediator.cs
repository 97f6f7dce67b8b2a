namespace BoardKings.Quests
{
    using BoardKings.Badge.Command.PayLoad;
    using BoardKings.Board.Signals;
    using BoardKings.Building;
    using BoardKings.Building.Badge;
    using BoardKings.Building.Communication.Command.Payload;
    using BoardKings.Building.Marker;
    using BoardKings.Building.Signals;
    using BoardKings.Building.Tile;
    using BoardKings.Economy;
    using BoardKings.GameCamera;
    using BoardKings.GUI.UICanvas;
    using BoardKings.Landmarks.Commands.Signals;
    using BoardKings.Landmarks.Data;
    using BoardKings.LoginSettings;
    using BoardKings.Police;
    using BoardKings.Quests.Commands.Signals;
    using BoardKings.Quests.Signals;
    using BoardKings.Receipts;
    using BoardKings.Utils.UtilServiceLocator;
    using strange.extensions.signal.api;
    using UnityEngine;

    /// <summary>
    /// Binds the injected dependency view to the base building mediator. All behaviour lives in the
    /// base class.
    /// </summary>
    public class DependencyBuildingQuestMediator : BaseDependencyBuildingQuestMediator
    {
        #region Injectors  
        [Inject]
        public DependencyBuildingQuestView MediatedDependencyBuildingQuestView { get; private set; }
        #endregion

        #region Memmbers
        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return MediatedDependencyBuildingQuestView; }
        }
        #endregion
    }
}
