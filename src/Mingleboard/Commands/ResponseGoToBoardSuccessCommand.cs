/*
 * Applies a successful go-to-board response. The travel number and the player's tile index are
 * stored first. Then the remote board's skin theme is prioritized, and once that promise settles
 * either way, the board is set up and the travel is reported to analytics. The dice theme is
 * prioritized after that, and the dice change is dispatched only if its promise resolves.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Signals;
using BoardKings.Game.Session;
using BoardKings.Inventory;
using BoardKings.Layouts;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Mingleboard.Data;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.Mingleboard.Commands
{
    public class ResponseGoToBoardSuccessCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }
        
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public RequestGoToBoardData ParamRequestGoToBoardData { get; private set; }

        [Inject]
        public ServerResponseGoToBoard ParamServerResponseGoToBoard { get; private set; }

        [Inject]
        public DiceIdChangedSignal DiceIdChangedSignal { get; set; }
    
        [Inject]
        public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }
        
        [Inject]
        public IInventoryModel InventoryModel{ get; private set; }

        [Inject]
        public ILayoutQuestServiceUpdator LayoutQuestServiceUpdator { get; private set; }

        public override void Execute()
        {
            // These two run synchronously before any theme loading, so the session and player
            // models change even if the skin theme never loads.
            UpdateSessionModel();
            UpdatePlayerModel();

            ThemeData skin = InventoryModel.InventoryData.GetThemeData(ParamServerResponseGoToBoard.OtherPlayerBoard.Skin);
            // CurrentDice is a byte in the response, and it is cast to int for both the theme
            // lookup and the signal.
            ThemeData diceTheme = InventoryModel.InventoryData.GetDiceTheme((int)ParamServerResponseGoToBoard.CurrentDice);
            // Finally runs on both resolve and reject, so a failed skin load still lets the board
            // be set up and reported.
            ThemeAssetsProvider.PrioritizeThemes(new[] { skin }).Finally( () => 
                {
                    SetupBoard();
                    ReportToAnalytics();
                    // Then runs only on resolve, so DiceIdChangedSignal is not dispatched if the
                    // dice theme fails.
                    ThemeAssetsProvider.PrioritizeThemes(new[] { diceTheme }).Then(delegate
                                {
                                    DiceIdChangedSignal.Dispatch((int)ParamServerResponseGoToBoard.CurrentDice);
                                }
                            );
                }
            );
        }
        
        private void UpdateSessionModel()
        {
            SessionModel.TravelNumber = ParamServerResponseGoToBoard.TravelNumber;
        }

        /// <summary>
        /// BoardOwner, the tile distribution and the quest items are set before the two signals
        /// fire. This matters because listeners such as BadBloodMediator read BoardModel.BoardOwner
        /// while handling BoardDataLoadedSignal. The false argument marks this load as not a
        /// reload.
        /// </summary>
        private void SetupBoard()
        {
            BoardModel.BoardOwner = ParamServerResponseGoToBoard.OwnerPlayerData;
            BoardModel.CurrenMingleTileTypeDistribution = ParamServerResponseGoToBoard.RemoteBoardTileData;
            LayoutQuestServiceUpdator.SetQuestItems(ParamServerResponseGoToBoard.MingleQuestItemTiles, true);
            KickOffInitializeBoardSignal.Dispatch(ParamServerResponseGoToBoard.OtherPlayerBoard);
            BoardDataLoadedSignal.Dispatch(ParamServerResponseGoToBoard.OtherPlayerBoard, false);
        }

        private void UpdatePlayerModel()
        {
            PlayerModel.CurrentOnBoardIndex = ParamServerResponseGoToBoard.CurrentTilePosition;

            PlayerHardMovedSignal.Dispatch();
        }

        private void ReportToAnalytics()
        {
            BKAnalyticsManager.BeginTravel(ParamRequestGoToBoardData.TravelToType, ParamRequestGoToBoardData.IsSuggested);
            BKAnalyticsManager.TravelStatistics.BonusPercentages = ParamServerResponseGoToBoard.BonusPercentages;

            var analyticsComplexPeopleUpdateEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            // TotalTravels is increased by one with an add action, not overwritten.
            analyticsComplexPeopleUpdateEvent.RegisterPersonData(PersonProperty.TotalTravels, 1, MixPanelPeopleActionType.add);
            BKAnalyticsManager.SendPeopleUpdate(analyticsComplexPeopleUpdateEvent);
        }
    }
}
