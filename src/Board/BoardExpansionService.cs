/*
 * Runs a board expansion as a promise sequence of five steps, each waiting on a signal or callback
 * before the next starts. It hides the main UI and resets the camera, then plays the pre-expansion
 * animation for the new layout. Next it initializes and loads the new board data and waits for
 * creation to finish. It then optionally moves the player, plays the post-expansion animation and
 * reinitializes the camera, and finally restores the UI and announces that the animations
 * finished. The board data and player position are kept in fields for the steps to read, and the
 * stored sequence promise decides how overlapping calls are answered.
 */
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.GameCamera;
using BoardKings.Player;
using BoardKings.Player.Signals;
using RSG;
using UnityEngine;
using BoardKings.GUI.MainPanel.Signals;

namespace BoardKings.Board
{
	public class BoardExpansionService : IBoardExpansionService
	{
		[Inject]
		public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }                                  
        [Inject]
        public PlayPreExpandAnimationSignal PlayPreExpandAnimationSignal { get; private set; } 
        [Inject]
        public PlayPostExpandAnimationSignal PlayPostExpandAnimationSignal { get; private set; }
        [Inject]
        public BoardExpandAnimationsFinishedSignal BoardExpandAnimationsFinishedSignal { get; private set; } 
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; } 
        [Inject]
        public KickOffInitializeBoardSignal KickOffInitializeBoardSignal { get; private set; } 
        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinished { get; private set; } 	
        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; } 								

		/// <summary>
		/// Inputs of the running expansion, read by the sequence steps and overwritten by each new
		/// expansion that starts.
		/// </summary>
		BoardData _currentBoardExpansion;
		Promise _expansionPromise;
        int? _playerNewPosition;

        //returns a resolved promise if there's nothing to expand to. while an expansion is playing, returns it for the same level and a rejected promise otherwise
        public IPromise ExpandBoard(BoardData newBoardData, int? playerNewPosition)
		{
            if (newBoardData == null)
            {
                return Promise.Resolved();
            }

            if (_expansionPromise != null && _expansionPromise.CurState == PromiseState.Pending)
            {
                // For example, with level 5 pending, another request for level 5 shares its
                // promise, while level 6 gets a promise rejected with a null exception.
                IPromise promise = (_currentBoardExpansion.Level == newBoardData.Level) ? _expansionPromise : Promise.Rejected(null);
                return promise;
            }
            // Stored before Promise.Sequence, since its steps read these fields and the first may
            // start straight away.
            _playerNewPosition = playerNewPosition;
			_currentBoardExpansion = newBoardData;
            _expansionPromise = Promise.Sequence(StartBoardExpansionProcess,
                                                 StartBoardExpansionAnimation,         
                                                 OnFinishBoardPreExpansionAnimation,                                    
                                                 OnExtendedBoardCreationFinished,
                                                 OnFinishBoardPostExpansionAnimation) as Promise;
			return _expansionPromise;
		}
	
        IPromise StartBoardExpansionProcess()
        {
            Promise promise = new Promise();
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, true, false));
            // The listener is attached before the reset is dispatched, so a finish raised during
            // the dispatch still resolves this step.
            GameCameraService.ResetCameraToDefaultFinished.AddOnce(promise.Resolve);
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            return promise;
        }

        IPromise StartBoardExpansionAnimation()
        {
            Promise promise = new Promise();
            var tilesCount = _currentBoardExpansion.Tiles.Count;
            // Without a layout id, the name is built from the tile count; 24 tiles gives
            // 24TilesSquare.
            var layoutId = _currentBoardExpansion.LayoutId ?? (tilesCount + "TilesSquare");
            PlayPreExpandAnimationSignal.Dispatch(layoutId, tilesCount, promise.Resolve);
            return promise;
        }

        IPromise OnFinishBoardPreExpansionAnimation()
        {
            Promise promise = new Promise();
            BoardData boardData = _currentBoardExpansion;
            // Subscribed before the kick-off, so a creation that finishes during these dispatches
            // still resolves the step.
            BoardCreationFinished.AddOnce(promise.Resolve);
            KickOffInitializeBoardSignal.Dispatch(boardData);
            BoardDataLoadedSignal.Dispatch(boardData, true);
            return promise;
        }

        IPromise OnExtendedBoardCreationFinished()
        {
            Promise promise = new Promise();
            // The index is set before PlayerHardMovedSignal so its listeners see the new position;
            // a null position leaves the player where it is.
            if (_playerNewPosition.HasValue)
            {
                PlayerModel.CurrentOnBoardIndex = _playerNewPosition.Value;
                PlayerHardMovedSignal.Dispatch();
            }
            // The step resolves when the post-expansion animation calls back; meanwhile the camera
            // reinitializes and snaps to its default.
            PlayPostExpandAnimationSignal.Dispatch(promise.Resolve);
            GameCameraService.InitializeCamera.Dispatch();
            GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
            return promise;
        }

        IPromise OnFinishBoardPostExpansionAnimation()
        {
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
            BoardExpandAnimationsFinishedSignal.Dispatch();
            // The last step needs no waiting, so it returns an already resolved promise.
            return Promise.Resolved();
        }
    }
}
