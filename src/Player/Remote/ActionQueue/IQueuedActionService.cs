/*
 * Gathers what queued remote-player actions need: signals for board data loading, building
 * take-back, destruction, damage, police car refresh and board owner score and resource changes,
 * plus the board model, player model, resource indication updater and path tile stack manager.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building.Signals;
using BoardKings.Path;
using BoardKings.Player.Remote.Signals;
using BoardKings.Police.Signals;
using BoardKings.ResourcesIndication;


namespace BoardKings.Player.Remote.ActionQueue
{
	public interface IQueuedActionService
	{
		BoardDataLoadedSignal BoardDataLoadedSignal { get; }

		BuildingTakenBackSignal BuildingTakenBackSignal { get; }

		/// <summary>
		/// Named for destruction but typed as the destroy mini-game signal.
		/// </summary>
		PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; }

		BuildingDamagedSignal BuildingDamagedSignal { get; }

		RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; }

		IBoardModel BoardModel { get; }

		IPlayerModel PlayerModel { get; }

		IResourcesIndicationServiceUpdator ResourcesIndicationService { get; }

		ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; }

		ModifyCurrentBoardOwnerResourcesSignal ModifyCurrentBoardOwnerResourcesSignal { get; }

		IPathTileStackManager PathTileStackManager { get; }
	}
}
