/*
 * Links the quest menu view to the quest, board and resource models. An open request marks the
 * menu open in QuestModel, builds one payload per quest and registers back handling; closing
 * undoes these steps and announces the panel closed. A pressed item becomes a building upgrade
 * request. Listeners added in OnRegister are removed in OnRemove before the base removal.
 */
using System.Collections.Generic;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Timing.Timer;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// Lists the open quests when the quest menu opens; pressing one asks for its upgrade, marked as coming from
    /// the menu. The menu closes on close or back.
    /// </summary>
    public class QuestMenuMediator : BaseMediator<QuestMenuView>
    {
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject] public ITimerRunner TimerRunner { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.OpenRequestedSignal.AddListener(Open);
            MediatedView.CloseRequestedSignal.AddListener(Close);
            MediatedView.QuestPressedSignal.AddListener(OnQuestPressed);
        }

        public override void OnRemove()
        {
            MediatedView.OpenRequestedSignal.RemoveListener(Open);
            MediatedView.CloseRequestedSignal.RemoveListener(Close);
            MediatedView.QuestPressedSignal.RemoveListener(OnQuestPressed);
            base.OnRemove();
        }

        private void Open()
        {
            QuestModel.QuestMenuOpen = true;
            MediatedView.Show(CreatePayloads());
            BackManager.RegisterBack(MediatedView, Close);
        }

        private void Close()
        {
            // Close can come from the close button, the view's Close or the back manager. A call
            // while the menu is already hidden returns here, so UIPanelClosedSignal is not
            // dispatched twice.
            if (!MediatedView.IsOpen)
            {
                return;
            }
            QuestModel.QuestMenuOpen = false;
            // Pairs with RegisterBack in Open, so the back key stops targeting a hidden menu.
            BackManager.UnregisterBack(MediatedView);
            MediatedView.Hide();
            UIPanelClosedSignal.Dispatch(UIPanelType.QuestMenuPanel);
        }

        private void OnQuestPressed(BaseQuestMenuItem item)
        {
            var payload = item.Payload;
            // The item's ActionAccepted runs before the upgrade request is dispatched. The request
            // reuses the quest data and visual price from the payload built in CreatePayloads.
            item.ActionAccepted();
            RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
            {
                QuestData = payload.UpgradeData,
                VisualPrice = payload.VisualPrice,
                IsFromQuestMenu = true
            });
        }

        private List<BaseQuestMenuItem.QuestItemPayload> CreatePayloads()
        {
            var payloads = new List<BaseQuestMenuItem.QuestItemPayload>();
            // Without board data, no payload gets a building. Each quest's building is looked up
            // by index and stays null when the index is past the list; for example, index 5 with 5
            // buildings gives null.
            var buildings = BoardModel.BoardData != null ? BoardModel.BoardData.Buildings : null;
            // Iterates a copy of QuestModel's upgrade data, producing one payload per quest in
            // that order.
            foreach (BuildingUpgradeData quest in QuestModel.CopyBuildingUpgradeData())
            {
                BuildingData building = buildings != null && quest.BuildingIndexToUpgrade < buildings.Count
                    ? buildings[quest.BuildingIndexToUpgrade] : null;
                // Each payload takes its own clone of the player's resources, fetched once per
                // quest, along with the current score and the quest's price as its visual price.
                payloads.Add(new BaseQuestMenuItem.QuestItemPayload
                {
                    UpgradeData = quest,
                    BuildingData = building,
                    LoginSettingsModel = LoginSettingsModel,
                    ProfilePictureProvider = ProfilePictureProvider,
                    QuestModel = QuestModel,
                    TimeRunner = TimerRunner,
                    PlayerResources = ResourcesModel.GetPlayerResourcesClone(),
                    CurrentScore = PlayerModel.Score,
                    VisualPrice = quest.Price
                });
            }
            return payloads;
        }
    }
}
