/*
 * Call PrepareTransition to start a new transition, or PrepareOngoingTransition to resume the
 * saved one, then PlaySequence, then RequestDiceThrow once per throw. Each accepted throw updates
 * and saves _data before the move starts. The next throw is refused until
 * TransitionMovePlayerFinishedSignal reports the move done. _steps is rebuilt from the path board
 * layout each time a board is built. The sequence ends when the throws run out or the last tile is
 * reached, which switches the main board and deletes the saved data. The mediator stays registered
 * with the transition service while it is registered itself.
 */
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using MideRel.SaveManger;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.LayoutTransition
{
    /// <summary>
    /// Plays the walk from the finished layout to the next one: a path board is laid next to the main board, each
    /// dice throw (the server's, in order) moves the player along it and collects its pickups, and once the throws
    /// are used up the main board switches to the next layout. Progress is saved, so a transition cut off by a
    /// restart resumes where it stopped.
    /// </summary>
    public class TransitionSequenceMediator : Mediator, ITransitionManager
    {
        /// <summary>
        /// Only one transition is saved under this key at a time; its PlayerId tells whose it is.
        /// </summary>
        private const string TRANSITION_DATA_KEY = "TransitionPersistentData";

        [Inject] public TransitionSequenceView MediatedView { get; private set; }
        [Inject] public ITransitionSequenceService TransitionSequenceService { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }
        [Inject] public ResponseTransitionDiceThrowSignal ResponseTransitionDiceThrowSignal { get; private set; }
        [Inject] public TransitionMovePlayerFinishedSignal TransitionMovePlayerFinishedSignal { get; private set; }
        [Inject] public TransitionBoardHasMovedSignal TransitionBoardHasMovedSignal { get; private set; }
        [Inject] public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }
        [Inject] public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }

        /// <summary>
        /// State of the current transition: saved after every change while it runs, and cleared
        /// when it ends.
        /// </summary>
        private TransitionPersistentData _data;
        /// <summary>
        /// Path tiles in walking order, index 0 being the first tile after the start; rebuilt on
        /// every board build.
        /// </summary>
        private List<TransitionTileData> _steps = new List<TransitionTileData>();
        private Promise _sequencePromise;
        /// <summary>
        /// _isPlaying is true from PlaySequence until EndSequence; _isMoving from an accepted throw
        /// until its move finishes.
        /// </summary>
        private bool _isPlaying;
        private bool _isMoving;

        public override void OnRegister()
        {
            TransitionSequenceService.RegisterManager(this);
            TransitionMovePlayerFinishedSignal.AddListener(OnPlayerMoveFinished);
        }

        public override void OnRemove()
        {
            TransitionSequenceService.UnregisterManager();
            TransitionMovePlayerFinishedSignal.RemoveListener(OnPlayerMoveFinished);
        }

        public bool DoesPlayerHaveOngoingTransition(string playerId)
        {
            var data = GetTransitionData();
            // Saved data belonging to a different player on the same device does not count.
            return data != null && data.PlayerId == playerId;
        }

        public TransitionPersistentData GetTransitionData()
        {
            // The in-memory data is used first; otherwise the saved copy is read, giving null when
            // there is none.
            return _data ?? LanviTor.Load(TRANSITION_DATA_KEY, (TransitionPersistentData)null);
        }

        public IPromise PrepareTransition(BoardData nextBoardData, List<BKResource> tileResources, List<byte> diceThrows, int? newPlayerTilePosition = null)
        {
            var currentResources = ResourcesModel.GetPlayerResourcesClone();
            // CurrentPlayerTile -1 means the player stands on the start, before the first path
            // tile.
            _data = new TransitionPersistentData
            {
                PlayerId = PlayerModel.PublicPlayerId,
                LayoutToTransitionTo = nextBoardData != null ? nextBoardData.LayoutId : null,
                CurrentPlayerTile = -1,
                NextThrowNumber = 0,
                StartingPlayerResources = currentResources,
                CurrentPlayerResources = currentResources,
                OldBoardData = BoardModel.BoardData,
                TileResources = tileResources != null ? tileResources.ToArray() : new BKResource[0],
                DiceThrows = diceThrows != null ? diceThrows.ToArray() : new byte[0],
                BoardSwitched = false
            };
            // The data is saved before the board is built, so a restart during building still
            // finds the transition.
            SaveData();
            return BuildTransitionBoard();
        }

        public IPromise PrepareOngoingTransition(BoardData nextBoardData, int? playerPosition = null)
        {
            _data = GetTransitionData();
            if (_data == null)
            {
                // With nothing saved, a fresh transition starts with no throws and no tile
                // rewards, so playing it ends at once.
                return PrepareTransition(nextBoardData, null, null, playerPosition);
            }
            // A saved target layout is kept; the given board only fills it in when it is missing.
            if (nextBoardData != null && string.IsNullOrEmpty(_data.LayoutToTransitionTo))
            {
                _data.LayoutToTransitionTo = nextBoardData.LayoutId;
            }
            return BuildTransitionBoard();
        }

        public IPromise PlaySequence()
        {
            _sequencePromise = new Promise();
            _isPlaying = true;
            TransitionHasBegunSignal.Dispatch();
            // A resumed transition whose throws are already used up ends straight away.
            if (IsSequenceDone())
            {
                EndSequence();
            }
            return _sequencePromise;
        }

        /// <summary>
        /// Plays the next throw; false when no throw can be played now.
        /// </summary>
        public bool RequestDiceThrow()
        {
            // Refused before PlaySequence, after the end, while a move is still running, or when
            // there is no data.
            if (!_isPlaying || _isMoving || _data == null || IsSequenceDone())
            {
                return false;
            }
            byte throwValue = _data.DiceThrows[_data.NextThrowNumber];
            int fromTile = _data.CurrentPlayerTile;
            // The target is clamped to the last tile. From tile 7 with a throw of 6 on 10 tiles,
            // the player stops at 9 instead of 13; from the start (-1), a throw of 5 lands on tile
            // 4.
            int toTile = Mathf.Min(fromTile + throwValue, _steps.Count - 1);

            var moveData = new PlayerWorldPositionMoveData
            {
                StartRotation = toTile >= 0 && toTile < _steps.Count ? _steps[Mathf.Max(fromTile, 0)].Direction : Quaternion.identity
            };
            // One step is added per tile passed; only the landing tile is marked as the last step
            // and carries its reward.
            for (int tile = fromTile + 1; tile <= toTile; tile++)
            {
                var step = _steps[tile];
                moveData.Steps.Add(new PlayerWorldPositionStepMoveData
                {
                    StepPosition = step.StepPosition + MediatedView.TransitionBoardPosition,
                    Direction = step.Direction,
                    DistanceToMove = step.DistanceToMove,
                    IsLastStep = tile == toTile,
                    ResourcesEarned = tile == toTile && step.TileResources.HasValue ? step.TileResources.Value : BKResource.Zero
                });
            }

            // The state advances and is saved before the move plays, so a restart in mid-move
            // resumes after this throw with its reward already counted.
            _data.NextThrowNumber++;
            _data.CurrentPlayerTile = toTile;
            if (toTile >= 0 && _steps[toTile].TileResources.HasValue)
            {
                // Only the landing tile's reward is added; tiles passed over give nothing.
                _data.CurrentPlayerResources = _data.CurrentPlayerResources + _steps[toTile].TileResources.Value;
            }
            SaveData();

            _isMoving = true;
            // Two dice are shown whose sum is the throw: 7 becomes 4 and 3, and 6 becomes 3 and 3.
            ResponseTransitionDiceThrowSignal.Dispatch(new TransitionThrowDiceResponse
            {
                DiceResults = new List<byte> { (byte)((throwValue + 1) / 2), (byte)(throwValue / 2) },
                MoveData = moveData
            });
            return true;
        }

        private IPromise BuildTransitionBoard()
        {
            MediatedView.PrepareTransition();
            var skinData = ThemeAssetsLoader.GetBoardSkinData(new ThemeChangeData(BoardModel.Skin, BoardModel.Skin, true));
            return MediatedView.CreateTransitionBoard(skinData).Then(layout =>
            {
                _steps = CreateSteps(layout);
                MediatedView.SetupPickups(_steps);
                // Tiles up to the saved position were already collected, so their pickups are
                // hidden on resume; at position -1 none are hidden.
                for (int tile = 0; tile <= _data.CurrentPlayerTile && tile < _steps.Count; tile++)
                {
                    MediatedView.HidePickup(tile);
                }
                return Promise.Resolved();
            });
        }

        private List<TransitionTileData> CreateSteps(SO_LayoutConnections layout)
        {
            var steps = new List<TransitionTileData>();
            if (layout == null || layout.Layout == null || layout.Layout.Tiles == null)
            {
                return steps;
            }
            // The first step's distance is measured from the player's starting position, and each
            // later one from the tile before it.
            Vector3 previous = MediatedView.GetPlayerStartingPosition(true);
            var tiles = layout.Layout.Tiles;
            // Tile rewards are matched by index, so tiles beyond the end of the reward list give
            // none.
            for (int i = 0; i < tiles.Length; i++)
            {
                Vector3 position = tiles[i].transform.localPosition;
                steps.Add(new TransitionTileData
                {
                    StepPosition = position,
                    Direction = tiles[i].transform.rotation,
                    DistanceToMove = Vector3.Distance(previous, position),
                    TileResources = i < _data.TileResources.Length ? _data.TileResources[i] : (BKResource?)null
                });
                previous = position;
            }
            return steps;
        }

        private void OnPlayerMoveFinished()
        {
            // Moves that did not come from this mediator's throws are ignored.
            if (!_isMoving)
            {
                return;
            }
            // Cleared first, so the next throw is accepted as soon as the player stops.
            _isMoving = false;
            MediatedView.HidePickup(_data.CurrentPlayerTile);
            MediatedView.PlayBunnyClip(GetBunnyClipIndex(_data.CurrentPlayerTile), true);
            if (IsSequenceDone())
            {
                EndSequence();
            }
        }

        private int GetBunnyClipIndex(int playerTile)
        {
            // Gives the last timing entry, in array order, whose MinTile is at or below the tile.
            // With MinTiles 0, 5 and 10 and tile 7 the result is 1; it is -1 when none match.
            int index = -1;
            var timings = MediatedView.BunnyAnimationsTiming;
            for (int i = 0; timings != null && i < timings.Length; i++)
            {
                if (timings[i].MinTile <= playerTile)
                {
                    index = i;
                }
            }
            return index;
        }

        private bool IsSequenceDone()
        {
            // Done when there is no data, when every throw is used, or on the last tile; with no
            // steps at all, the start (-1) already counts as the last tile.
            return _data == null || _data.NextThrowNumber >= _data.DiceThrows.Length || _data.CurrentPlayerTile >= _steps.Count - 1;
        }

        private void EndSequence()
        {
            _isPlaying = false;
            // The path board is moved beside the next board and its new position is broadcast
            // before the main board switches.
            MediatedView.MoveTransitionBoardNearNextBoard();
            TransitionBoardHasMovedSignal.Dispatch(MediatedView.TransitionBoardPosition);
            string nextLayout = _data != null ? _data.LayoutToTransitionTo : null;
            if (_data != null)
            {
                _data.BoardSwitched = true;
            }
            // With no target layout the main board is not switched, and the ending runs at once.
            IPromise switchPromise = string.IsNullOrEmpty(nextLayout)
                ? Promise.Resolved()
                : MediatedView.SwitchMainBoard(nextLayout).Then(layout => Promise.Resolved());
            // Finally runs whether the switch succeeds or fails, so the view cleanup, the data
            // clearing, the end signal and the sequence promise always follow.
            switchPromise.Finally(() =>
            {
                MediatedView.FinishTransition();
                ClearData();
                TransitionHasEndedSignal.Dispatch();
                if (_sequencePromise != null)
                {
                    _sequencePromise.Resolve();
                }
            });
        }

        private void SaveData()
        {
            LanviTor.SaveObject(TRANSITION_DATA_KEY, _data, true);
        }

        private void ClearData()
        {
            _data = null;
            _steps = new List<TransitionTileData>();
            // Deleting the saved key makes DoesPlayerHaveOngoingTransition return false
            // afterwards.
            LanviTor.DeleteKey(TRANSITION_DATA_KEY, true);
        }
    }
}
