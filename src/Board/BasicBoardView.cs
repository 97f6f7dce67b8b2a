/*
 * Builds a layout's board from its config and fills it with tiles, leaving skinning and other
 * extras to subclasses. CreateBoard first runs SetupBoard, which keeps the model when the layout
 * Id matches the current one and otherwise destroys it and has the board controller build a new
 * one. SetupTiles then spawns one tile view per tile definition. InitializeDefaultTheme sets the
 * skin data once and shares it with subclasses. Size and border queries read the controller's body
 * renderer and return zero when there is none.
 */
using System;
using System.Linq;
using BoardKings.Building;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.InGame;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using RSG;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.Board
{
	public abstract class BasicBoardView : View
	{
		#region Inspector fields
#pragma warning disable CS0649
		[SerializeField] [Tooltip("The center anchor of the board")] private Transform _modelParent;
		[SerializeField] [Tooltip("Holder of the board instance")] private Transform _boardParent;

		[SerializeField] private BaseTileView _layoutTilePrefab;

		[SerializeField] private GameObject _tileControllerPrefab;
		[SerializeField] private InGameTilesController _inGameTilesController;
		[SerializeField] private TileAnimationView[] _tileAnimationViewPrefabs;

		[SerializeField] private Transform _tileContainer;

		[SerializeField]protected InGameBoardController _boardController;
#pragma warning restore CS0649
		#endregion

		#region core
		/// <summary>
		/// Shared with subclasses, which replace it when a new skin is applied;
		/// InitializeDefaultTheme fills it only while it is still null, so a skin set earlier is
		/// kept.
		/// </summary>
		protected IBoardSkinData _skinData;
		private SO_LayoutConnections _currentLayoutConfig;

		private GameObject _boardModel;

		public Vector3 BoardCenterPosition => _modelParent.position;
		public InGameTilesController TilesController => _inGameTilesController;
		#endregion

		#region Properties
		public SO_LayoutConnections CurrentLayoutConfig => _currentLayoutConfig;
		public Vector3 BoardSize => GetSize();
		protected Transform ModelParent => _modelParent;
		protected InGameBoardController BoardController => _boardController;
		protected GameObject Board => _boardModel;
		protected Transform TileContainer => _tileContainer;
		#endregion

		public void InitializeDefaultTheme(IBoardSkinData defaultTheme)
		{
			if (_skinData == null)
			{
				_skinData = defaultTheme;
			}

			// The tiles controller is set up on every call, even when an earlier skin was kept.
			_inGameTilesController.InitController(defaultTheme.ThemeLayoutData.Tile, _tileControllerPrefab);
		}

		#region Board Setup
		public virtual void CreateBoard(SO_LayoutConnections layoutConfig)
		{
			SetupBoard(layoutConfig);
			SetupTiles();
		}

		protected virtual void SetupBoard(SO_LayoutConnections layoutConfig)
		{
			// A layout with the same Id as the current one keeps its model, so repeated calls with
			// the same layout do not rebuild the board.
			if (_currentLayoutConfig != null && _currentLayoutConfig.Id == layoutConfig.Id)
			{
				return;
			}

			if (_boardModel != null)
			{
				Destroy(_boardModel);
			}

			CreateLayoutBoard(layoutConfig);

			_currentLayoutConfig = layoutConfig;
		}


		public Vector3 GetBoardBorder(Vector3 direction)
		{
			if (_boardController == null || _boardController.BodyRenderer == null)
			{
				return Vector3.zero;
			}

			var renderer = _boardController.BodyRenderer;
			// Offsets from the view's own position, not from the renderer bounds center. Each axis
			// moves by half the board extent times the direction: with a width of 10 and direction
			// (1, 0, 0) the result lies 5 units along x. The direction's y is ignored.
			var boundsCenter = transform.position;
			var size = renderer.bounds.size;
			var boardWidth = size.x;
			var boardHeight = size.z;

			boundsCenter.x += direction.x * boardWidth / 2;
			boundsCenter.z += direction.z * boardHeight / 2;

			return boundsCenter;
		}

		private void CreateLayoutBoard(SO_LayoutConnections layoutConfig)
		{
			if (_boardController == null)
			{
				// The controller is added to the board parent on first use when none was assigned
				// in the inspector.
				_boardController = _boardParent.gameObject.AddComponent<InGameBoardController>();
			}

			_boardController.InitModel(layoutConfig.BoardData);
			_boardModel = _boardController.BoardModel;
		}

		private void SetupTiles()
		{
			for (int i = 0; i < _currentLayoutConfig.Layout.Tiles.Length; i++)
			{
				var newTileView = Instantiate(_layoutTilePrefab, _tileContainer);

				var tileDefinition = _currentLayoutConfig.Layout.Tiles[i];
				newTileView.Initialize(_inGameTilesController, tileDefinition);

				// Only the first animation prefab whose TileType matches the definition's Type is
				// used; tiles with no match get no animation.
				var tileAnimationPrefab = _tileAnimationViewPrefabs.FirstOrDefault(tileAnimation =>
				                                                                   tileAnimation.TileType ==
				                                                                   tileDefinition.Type);

				if (tileAnimationPrefab != null)
				{
					var newTileAnimation = Instantiate(tileAnimationPrefab, newTileView.transform);
					newTileAnimation.TileIndex = tileDefinition.Id;
					// Zeroed local position and rotation place the animation exactly on its tile
					// view.
					newTileAnimation.transform.localPosition = Vector3.zero;
					newTileAnimation.transform.localEulerAngles = Vector3.zero;
				}
			}
		}
		#endregion

		#region Public Methods
		public void ShowHideBoard(bool show)
		{
			if (_boardModel == null)
			{
				return;
			}

			_boardModel.SafeSetActive(show);
		}

		public Vector3 GetSize()
		{
			if (_boardController == null || _boardController.BodyRenderer == null)
			{
				return Vector3.zero;
			}

			var renderer = _boardController.BodyRenderer;
			var size = renderer.bounds.size;
			return size;
		}
		#endregion
	}
}
