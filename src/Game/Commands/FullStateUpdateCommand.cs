/*
 * Applies a server's full-state response to the local models. Each section of the response is
 * optional: when present it overwrites the matching model, and for resources, position and board
 * it fires a signal so listeners refresh. When a section is absent, its model is left as it is.
 * Board data goes through the board-initialization signal before the board-loaded signal.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using strange.extensions.command.impl;
using MideRel.Logs;
using BoardKings.Services;

namespace BoardKings.Game.Commands
{
	/// <summary>
	/// Default Command that is ran whenever we get a response from the Server for any endpoint
	/// </summary>
	public class FullStateUpdateCommand : Command
	{
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public IPlayerEngagementService EngagementService { get; private set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

		[Inject]
		public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; }

		[Inject]
		public FullStateServerResponse ParamMockBaseStateResponse { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		public override void Execute()
		{
			UpdateLocalBoardBasedOnServerResponse(ParamMockBaseStateResponse);
		}

		private void UpdateLocalBoardBasedOnServerResponse(FullStateServerResponse serverResponse)
		{
			// A missing resource block means the response carried no resource change, not zero
			// resources.
			if (serverResponse.FullPlayerResources.HasValue)
			{
				ResourcesModel.SetPlayerResources(serverResponse.FullPlayerResources.Value);
				PlayerDataChangedSignal.Dispatch();
			}

			// The server position is applied only when the player is neither mid-transition nor
			// engaged, so a hard move does not override a move in progress; otherwise it is
			// dropped.
			if (serverResponse.NewPlayerPosition.HasValue && !PlayerModel.IsInTransition &&
				!EngagementService.IsPlayerEngaged)
			{
				PlayerModel.CurrentOnBoardIndex = serverResponse.NewPlayerPosition.Value;
				PlayerHardMovedSignal.Dispatch();
			}

			if (serverResponse.FullRemoteBoardTileData != null)
			{
				BoardModel.CurrenMingleTileTypeDistribution = serverResponse.FullRemoteBoardTileData;
			}

			if (serverResponse.FullPlayerBoard != null)
			{
				// Both boards are hashed only for this log line, so a mismatch between local and
				// server board state can be spotted.
				var beaconLocalString = HashingUtils.HashString(BoardModel.BoardData.GetDataString());
				var beaconRemoteString = HashingUtils.HashString(serverResponse.FullPlayerBoard.GetDataString());
				BKLoggingService.Log(
					"Performing full state update on Board: Local board hash: {0}, remote board hash: {1}",
					LogLevelType.Log,
					beaconLocalString,
					beaconRemoteString);

				// Equal public board ids mean the response continues the current board rather than
				// switching to another one; listeners of the loaded signal receive this flag.
				var isContinueGameServerResponse =
					BoardModel.PublicBoardId == serverResponse.FullPlayerBoard.PublicBoardId;

				KickOffInitializeBoardSignal.Dispatch(serverResponse.FullPlayerBoard);
				BoardDataLoadedSignal.Dispatch(serverResponse.FullPlayerBoard, isContinueGameServerResponse);
			}

			if (serverResponse.FullQuests != null)
			{
				QuestModel.SetBuildingUpgradeData(serverResponse.FullQuests.ToArray(), false);
			}
		}
	}
}
