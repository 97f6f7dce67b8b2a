/*
 * Owns the police car GameObjects on the board. Regular cars live in a dictionary keyed by path
 * tile index, one per tile, while a single landmark car is created on first use and then moved or
 * hidden. PoliceManagerMediator drives it, updating the model's tile flags before calling these
 * methods; Awake must run first because it creates the dictionary. HideAllPolice and ShowAllPolice
 * touch only the regular cars.
 */
using System;
using System.Collections.Generic;
using BoardKings.Path.Data;
using BoardKings.Scriptables;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class PoliceManagerView : View
    {
        [SerializeField] private ScriptableStepAnimationData _movementAnimationData;

        [SerializeField] private PoliceView _policeCarPrefab;

        [SerializeField] private LandmarkPoliceView _landmarkPoliceCarPrefab;

        /// <summary>
        /// A car is re-keyed to its destination as soon as its move starts, not when it arrives.
        /// </summary>
        private Dictionary<int, PoliceView> _pathTileIndexToPoliceCarDictionary;

        /// <summary>
        /// Created lazily by DispatchLandmarkPolice and reused afterwards; it is hidden rather than
        /// destroyed.
        /// </summary>
        private LandmarkPoliceView _landmarkPolice;

        /// <summary>
        /// Lifts the landmark car 0.1 units above the tile position.
        /// </summary>
        private readonly Vector3 _landmarkPoliceCarGroundOffset = new Vector3(0f, 0.1f, 0f);

        protected override void Awake()
        {
            base.Awake();
            _pathTileIndexToPoliceCarDictionary = new Dictionary<int, PoliceView>();
        }

        public void HideAllPolice()
        {
            foreach (var policeView in _pathTileIndexToPoliceCarDictionary.Values)
            {
                policeView.ToggleVisiblity(false);
            }
        }

        public void ShowAllPolice()
        {
            foreach (var policeView in _pathTileIndexToPoliceCarDictionary.Values)
            {
                policeView.ToggleVisiblity(true);
            }
        }

        /// <summary>
        /// Destroys every regular car and hides the landmark car, then spawns still cars from the
        /// given tiles without animation. Tiles with no CopType are skipped, as are values outside
        /// the two cases.
        /// </summary>
        public void RefreshPoliceCarsOnPathTiles(List<PathTileViewData> policeTiles, bool isOwnBoard)
        {
            foreach (var policeCar in _pathTileIndexToPoliceCarDictionary.Values)
            {
                Destroy(policeCar.gameObject);
            }

            if (_landmarkPolice != null)
            {
                _landmarkPolice.ShowHidePoliceCar(false, false, -1);
            }

            _pathTileIndexToPoliceCarDictionary.Clear();

            foreach (var pathTileViewData in policeTiles)
            {
                if (!pathTileViewData.PathTile.CopType.HasValue) continue;

                switch (pathTileViewData.PathTile.CopType.Value)
                {
                    case CopType.RegularCop:
                        InstantiatePoliceCar(isOwnBoard, pathTileViewData);
                        break;
                    case CopType.LandmarkCop:
                        DispatchLandmarkPolice(pathTileViewData, playAnimation: false);
                        break;
                }
            }
        }

        /// <summary>
        /// The car faces the tile's Right vector with Up as its up. Its siren object is active only
        /// on a board that is not the player's own. Dictionary.Add throws if the tile index already
        /// has a car.
        /// </summary>
        private PoliceView InstantiatePoliceCar(bool isOwnBoard, PathTileViewData pathTileViewData)
        {
            var pathTilePosition = pathTileViewData.Position;
            var policeCarView = Instantiate(_policeCarPrefab, pathTilePosition, Quaternion.identity, transform) as PoliceView;
            policeCarView.transform.rotation = Quaternion.LookRotation(pathTileViewData.Right, pathTileViewData.Up);
            policeCarView.SetPoliceCarRemote(!isOwnBoard);
            _pathTileIndexToPoliceCarDictionary.Add(pathTileViewData.PathTileIndex, policeCarView);
            return policeCarView;
        }

        /// <summary>
        /// The last path entry is the destination; if a car already sits there the call does
        /// nothing. Otherwise an existing car at the origin is turned -90 degrees about Y and
        /// re-keyed, or a new car is created and keyed to the destination. Either way it is placed
        /// at the origin before the move starts.
        /// </summary>
        public void DispatchPoliceToTile(PathTileViewData originTileView, List<PathTileViewData> path,
            bool isOwnBoard = false)
        {
            var destinationTile = path[path.Count - 1];
            var isDestinationTileOccupiedByOtherPolice =
                _pathTileIndexToPoliceCarDictionary.ContainsKey(destinationTile.PathTileIndex);

            if (isDestinationTileOccupiedByOtherPolice) return;

            PoliceView policeView;
            if (!_pathTileIndexToPoliceCarDictionary.TryGetValue(originTileView.PathTileIndex, out policeView))
            {
                policeView = InstantiatePoliceCar(isOwnBoard, destinationTile);
            }
            else
            {
                //Rotate the police car in -x direction. Assuming the fbx local x is actually its forward. 
                policeView.transform.forward =
                    Quaternion.Euler(0, -90f, 0) * policeView.transform.forward;

                _pathTileIndexToPoliceCarDictionary.Remove(originTileView.PathTileIndex);
                _pathTileIndexToPoliceCarDictionary.Add(destinationTile.PathTileIndex, policeView);
            }

            policeView.transform.position = originTileView.Position;

            policeView.StartMoveSequence(path, _movementAnimationData);
        }

        /// <summary>
        /// Null CopType returns early; a regular cop destroys its keyed car if there is one, and a
        /// landmark cop hides the shared landmark car.
        /// </summary>
        public void RemovePoliceFromTile(PathTileViewData pathTileView)
        {
            if (!pathTileView.PathTile.CopType.HasValue)
            {
                return;
            }
            
            switch (pathTileView.PathTile.CopType.Value)
            {
                case CopType.RegularCop:
                    PoliceView policeView;
                    if (_pathTileIndexToPoliceCarDictionary.TryGetValue(pathTileView.PathTileIndex, out policeView))
                    {
                        Destroy(policeView.gameObject);
                        _pathTileIndexToPoliceCarDictionary.Remove(pathTileView.PathTileIndex);
                    }

                    break;
                case CopType.LandmarkCop:
                    _landmarkPolice.ShowHidePoliceCar(false, false, -1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reuses the one landmark car, so a second landmark cop moves it rather than adding
        /// another.
        /// </summary>
        public void DispatchLandmarkPolice(PathTileViewData pathTileView, bool playAnimation)
        {
            if (_landmarkPolice == null)
            {
                _landmarkPolice = Instantiate(_landmarkPoliceCarPrefab, transform) as LandmarkPoliceView;
            }

            _landmarkPolice.transform.position = pathTileView.Position + _landmarkPoliceCarGroundOffset;
            _landmarkPolice.transform.rotation = Quaternion.LookRotation(pathTileView.Right, pathTileView.Up);
            _landmarkPolice.ShowHidePoliceCar(true, playAnimation, pathTileView.PathTileIndex);
        }
    }
}
