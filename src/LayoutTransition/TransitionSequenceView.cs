/*
 * Builds and drives the temporary board that carries the player between the current layout and the
 * next one. Call PrepareTransition first: it caches the main board mediator and disables that
 * board, and every position calculation after it reads from it. CreateTransitionBoard then
 * instantiates the transition board, loads its path layout, adds the bunnies and places the board
 * past the start border. SetupPickups, PlayBunnyClip and HidePickup run while the player walks the
 * path. MoveTransitionBoardNearNextBoard moves the board to the end border, and FinishTransition
 * re-enables the main board and destroys the transition board.
 */
using RSG;
using UnityEngine;
using MideRel.Extensions;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Pickup;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.LayoutTransition
{
    public class TransitionSequenceView : strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Pairs an animator state name with a tile threshold; PlayBunnyClip looks these entries up
        /// by their array index.
        /// </summary>
        [System.Serializable]
        public class BunnyAnimationToPlayerProgress
        {
            public string BunnyClip;
            public int MinTile;
        }

        [SerializeField] private TransitionBoardView    _transitionBoardPrefab;
        [SerializeField] private GameObject             _mainBoard;

        [SerializeField] private string _transitionPathLayout;

        [SerializeField]
        [Tooltip("The direction of the borders that define where the path begins and ends relative for the current and next layouts.")]
        private Vector3         _startBorderDirection;

        [SerializeField]
        [Tooltip("The direction of the borders that define where the path begins and ends relative for the current and next layouts.")]
        private Vector3         _endBorderDirection;
        
        [SerializeField] private Vector3        _cameraOffsetFromPathPreDice;
        [SerializeField] private Vector3        _cameraOffsetFromPathPostDice;
        [SerializeField] private Vector3        _addedBoardOffset;
        [SerializeField] private Vector3        _playerOffsetFromBorder;
        [SerializeField] private GameObject     _transitionBunniesPrefab;
        [SerializeField] private Vector3        _transitionBunniesOffset;
        [SerializeField] private BunnyAnimationToPlayerProgress[] _bunnyAnimationsTiming;
        [SerializeField] private SimplePickupController       _pickupControllerPrefab;

        private TransitionBoardMediator _transitionBoardMediator;
        private BoardMediator           _mainBoardMediator;

        private Vector3     _transitionBoardPosition;
        private Transform   _transitionBoardTransform;

        /// <summary>
        /// Keyed by each step's index in the list passed to SetupPickups; steps without resources
        /// get no entry, so HidePickup has to tolerate missing keys.
        /// </summary>
        private Dictionary<int, SimplePickupController> _pickupControllers;

        private Animator _transitionBunniesAnimator;

        public int NumberOfTransitionPathTiles { get; private set; }

        public Vector3 TransitionBoardPosition => _transitionBoardPosition;

        public Vector3 CameraOffsetFromPathPreDice => _cameraOffsetFromPathPreDice;

        public Vector3 CameraOffsetFromPathPostDice => _cameraOffsetFromPathPostDice;

        public Vector3 StartBorderDirection => _startBorderDirection;

		public Transform TransitionBoard => _transitionBoardTransform;

        public BunnyAnimationToPlayerProgress[] BunnyAnimationsTiming => _bunnyAnimationsTiming;

		/// <summary>
		/// Has to run before CreateTransitionBoard, because SetTransitionLayout calls
		/// CalculateTransitionBoardPosition, which reads _mainBoardMediator.
		/// </summary>
		public void PrepareTransition()
        {
            _mainBoardMediator = _mainBoard.GetComponent<BoardMediator>();
            _mainBoardMediator.EnableDisableBoard(false);
        }

        public IPromise<SO_LayoutConnections> CreateTransitionBoard(IBoardSkinData currentSkinData)
        {
            TransitionBoardView transitionBoard = Instantiate(_transitionBoardPrefab, transform);
            if (transitionBoard == null)
            {
                return Promise<SO_LayoutConnections>.Rejected(new System.NullReferenceException("Transition prefab is missing"));
            }

            _transitionBoardTransform = transitionBoard.transform;
            // Resolves only after the layout has loaded and the board has been placed, so callers
            // can rely on NumberOfTransitionPathTiles and TransitionBoardPosition once it
            // resolves.
            Promise<SO_LayoutConnections> boardLoadedPromise = new Promise<SO_LayoutConnections>();
            // If the board is not initialized yet, the layout is applied once, when its
            // initialized signal fires; otherwise it is applied straight away.
            if (!transitionBoard.IsInitialized)
            {
                transitionBoard.BoardInitializedSignal.AddOnce(() =>
                {
                    SetTransitionLayout(transitionBoard, boardLoadedPromise, currentSkinData);
                });
            }
            else
            {
                SetTransitionLayout(transitionBoard, boardLoadedPromise, currentSkinData);
            }

            return boardLoadedPromise;
        }

        public void SetupPickups(List<TransitionTileData> playerSteps)
        {
            // Rebuilt on each call, so pickups from an earlier call are no longer reachable
            // through HidePickup.
            _pickupControllers = new Dictionary<int, SimplePickupController>();
            for (int i = 0; i < playerSteps.Count; i++)
            {
                TransitionTileData step = playerSteps[i];
                if (step.TileResources == null)
                {
                    continue;
                }
                SimplePickupController pickup = Instantiate(_pickupControllerPrefab, _transitionBoardTransform);
                // Step positions are stored relative to the transition board, so the board
                // position is added to get the spawn point.
                pickup.InitializePickup(BKResourceUtils.GetPurchaseItemType(step.TileResources.Value), step.StepPosition + TransitionBoardPosition, true);
                pickup.Show();
                _pickupControllers[i] = pickup;
            }
        }

        private void SetTransitionLayout(TransitionBoardView transitionBoard, Promise<SO_LayoutConnections> boardLoadedPromise, IBoardSkinData currentSkinData)
        {
            _transitionBoardMediator = transitionBoard.GetComponent<TransitionBoardMediator>();
            _transitionBoardMediator.SetLayout(_transitionPathLayout).Then((layoutConfig) =>
            {
                GameObject bunniesObj = Instantiate(_transitionBunniesPrefab, _transitionBoardTransform);
                bunniesObj.transform.localPosition = _transitionBunniesOffset;
                _transitionBunniesAnimator = bunniesObj.GetComponent<Animator>();

                ThemeUtils.ChangeBoardSkin(bunniesObj, currentSkinData);

                // Read from the loaded layout so that later logic knows how long the path is.
                NumberOfTransitionPathTiles = layoutConfig.Layout.Tiles.Length;

                // The start border places the board beside the current layout, and the extra
                // offset then shifts it.
                _transitionBoardPosition = CalculateTransitionBoardPosition(_startBorderDirection) + _addedBoardOffset;
                _transitionBoardMediator.RepositionBoard(_transitionBoardPosition);

                boardLoadedPromise.Resolve(layoutConfig);
            })
            .Catch(ex =>
            {
                // RSG promises throw if an already settled promise is rejected, so an error raised
                // after Resolve is not forwarded.
                if (boardLoadedPromise.CurState == PromiseState.Pending)
                {
                    boardLoadedPromise.Reject(ex);
                }
            });
        }

        public IPromise<SO_LayoutConnections> SwitchMainBoard(string layoutId)
        {
            return _mainBoardMediator.SetBoardLayout(layoutId, true);
        }

        public void MoveTransitionBoardNearNextBoard()
        {
            // Uses the end border and no added offset, so the board moves next to the border on
            // the far side of the main board.
            _transitionBoardPosition = CalculateTransitionBoardPosition(_endBorderDirection);
            _transitionBoardMediator.RepositionBoard(_transitionBoardPosition);
        }

        public void FinishTransition()
        {
            _mainBoardMediator.EnableDisableBoard(true);
            // Destroying the mediator's GameObject also removes the pickups and bunnies, because
            // they were instantiated as its children.
            Destroy(_transitionBoardMediator.gameObject);
        }

        /// <summary>
        /// Starts at the main board's position, adds the border offset in the given direction, then
        /// adds half the transition board's size along x and z so the two boards sit edge to edge.
        /// For example, a board at the origin, a border of (10,0,0) for direction (1,0,0) and a
        /// board size of (6,1,4) give (13,0,0); the y direction is ignored.
        /// </summary>
        public Vector3 CalculateTransitionBoardPosition(Vector3 direction)
        {
            Vector3 boardSize = _transitionBoardMediator.BoardSize;
            Vector3 border = _mainBoardMediator.GetBoardBorder(direction);

            Vector3 position = _mainBoardMediator.transform.position;
            position += border;
            position += new Vector3(direction.x * boardSize.x / 2f, 0f, direction.z * boardSize.z / 2f);

            return position;
        }

        public Vector3 GetPlayerStartingPosition(bool relative)
        {
            Vector3 borderPosition = _mainBoardMediator.GetBoardBorder(_startBorderDirection);
            Vector3 position = borderPosition + _playerOffsetFromBorder;
            // With relative set, subtracting the board position turns the result into an offset
            // from the transition board.
            if (relative)
            {
                position -= TransitionBoardPosition;
            }
            return position;
        }

        public void PlayBunnyClip(int index, bool play)
        {
            // Returns without playing anything for a missing or empty array, an out-of-range index
            // or -1.
            if (_bunnyAnimationsTiming.IsNullOrEmpty() || _bunnyAnimationsTiming.Length <= index || index == -1)
            {
                return;
            }

            BunnyAnimationToPlayerProgress animationData = _bunnyAnimationsTiming[index];
            // Layer -1 lets the animator choose the layer; a normalized time of 0 starts the clip
            // from the beginning, and 1 jumps to its final pose.
            _transitionBunniesAnimator.Play(animationData.BunnyClip, -1, play ? 0 : 1);
        }

        public void HidePickup(int tileIndex)
        {
            if (_pickupControllers == null || !_pickupControllers.ContainsKey(tileIndex))
            {
                return;
            }

            _pickupControllers[tileIndex].Hide();
        }
    }
}
