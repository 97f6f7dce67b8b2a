/*
 * Returns the player to their own board. Any active travel is ended in analytics, and the visited
 * board's owner and tile distribution are cleared. Board setup then waits for the theme of the
 * incoming board data's skin to be prioritized, and after that the setup signals are sent. When
 * board creation finishes, the injected quest list is loaded into the quest model.
 */
namespace BoardKings.Player.Commands
{
    using System.Collections.Generic;
    using BoardKings.Analytics;
    using BoardKings.Board;
    using BoardKings.Building;
    using BoardKings.Themes;
    using BoardKings.Board.Data;
    using BoardKings.Quests;
    using BoardKings.Board.Signals;
    using BoardKings.Themes.ContentData;
    using MideRel.Extensions;
    using BoardKings.Inventory;
    using strange.extensions.command.impl;
    using System.Linq;

    public class GotBackToPlayerBoardCommand : Command
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public BoardData ParamBoardData { get; private set; }

        [Inject]
        public List<BuildingUpgradeData> ParamQuests { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        public override void Execute()
        {
            this.ReportToAnalytics();

            // Clearing these marks that no remote board is being visited; the attack command reads
            // both to decide on bonus rewards.
            BoardModel.BoardOwner = null;
            BoardModel.CurrenMingleTileTypeDistribution = null;

            var theme = InventoryModel.InventoryData.GetThemeData(ParamBoardData.Skin);
            // Board setup runs only in the Finally callback of the theme prioritization.
            ThemeAssetsProvider.PrioritizeThemes(theme).Finally(() =>
            {
                // The listener is added before the kick-off dispatch, so a creation that finishes
                // synchronously is not missed; AddOnce keeps it from running on later board
                // creations.
                BoardCreationFinishedSignal.AddOnce(OnBoardCreationFinished);
                KickOffInitializeBoardSignal.Dispatch(ParamBoardData); 
                BoardDataLoadedSignal.Dispatch(ParamBoardData, false);
            });
        }

        private void OnBoardCreationFinished()
        {
            // Quests are applied only once the board has been created.
            QuestModel.SetBuildingUpgradeData(ParamQuests.ToArray(), false);
        }

        private void ReportToAnalytics()
        {
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }

            // EndTravel runs only while a travel is active.
            BKAnalyticsManager.EndTravel(false);
        }
    }
}
