/*
 * Extends the basic board with skinning, glue, expansion animations, buildings, cranes, a gatcha
 * box and an opening layout box. Initialize must run first, because it wires up the glue handler,
 * the expansion handler that uses it, and the box opener with their services. CreateBoard adds
 * skinning and building views after the base board and tiles. SetupBoard resets the expansion
 * scale and caches the navigation mesh. The box methods hide inner glue and the gatcha box until
 * the box has opened.
 */
using System.Collections;
using BoardKings.Building;
using BoardKings.Effects;
using BoardKings.Layouts.Definitions;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Services;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using RSG;
using MideRel.Logs;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.Board
{
	public class BoardView : BasicBoardView
	{
		#region Inspector fields
#pragma warning disable CS0649
		[SerializeField] private BoardGlueHandler _glueHandler;
		[SerializeField] private BoardExpansionHandler _expansionHandler;
		[SerializeField] private BoardBoxOpener _boxOpener;

		[SerializeField] [Tooltip("Connection of all the Cranes")]
		private BuildingCrane[] _cranes;

		[SerializeField] private BGEffectDriver _background;

		[SerializeField, Tooltip("building prefab")] private BuildingTileView _buildingPrefab;
		[SerializeField] private GameObject _gatchaBoxPrefab;
		[SerializeField] private Transform _openBoxAnchor;
		[SerializeField] private Transform _buildingContainer;
#pragma warning restore CS0649
		#endregion

		#region Core fields
		private GameObject _gatchaBox;
		#endregion

		/// <summary>
		/// Passed to the glue handler in Initialize; the mediator forwards each dispatch to
		/// BoardGraphicChangedSignal.
		/// </summary>
		public readonly Signal RedrawShadowsSignal = new Signal();

		#region Properties
		public BuildingCrane[] Cranes => _cranes;
		public Mesh CurrentNavigationMesh { get; private set; }
		public BGEffectDriver BGEffect => _background;
		#endregion

		public void Initialize(IJellyLogger logger,
		                       IQualitySettingsService qualityService,
		                       ISFXManager sfxManager, IMusicManager musicManager,
		                       IThemeAssetsLoader themeAssetLoader,
		                       IGameCameraService gameCameraService,
		                       IPathTileController pathTileController,
		                       IBuildingTileController buildingTileController,
		                       IDelayedDispatcher delayedDispatcher,
		                       IBKEventService bkEventService)
		{
			_glueHandler.Initialize(themeAssetLoader, qualityService, transform, RedrawShadowsSignal, logger);
			// The glue handler is initialized first because the expansion handler receives it.
			_expansionHandler.Initialize(_glueHandler, sfxManager);
			_boxOpener.Initialize(logger, gameCameraService, pathTileController, buildingTileController,
			                      delayedDispatcher, bkEventService,
			                      sfxManager, musicManager);
		}

		#region Board Setup
		public override void CreateBoard(SO_LayoutConnections layoutConfig)
		{
			base.CreateBoard(layoutConfig);

			// Skinning runs after the base board exists, since SkinBoardModel does nothing while
			// Board or the skin data is null.
			SkinBoardModel();
			SetupBuildings();
		}

		protected override void SetupBoard(SO_LayoutConnections layoutConfig)
		{
			base.SetupBoard(layoutConfig);

			// The scale is reset on every call, even when the base kept the existing model for the
			// same layout Id.
			_expansionHandler.ResetScale();

			if (BoardController != null)
			{
				CurrentNavigationMesh = BoardController.NavMeshFilter.mesh;
			}
		}

		private void SetupBuildings()
		{
			for (int i = 0; i < CurrentLayoutConfig.Layout.Buildings.Length; i++)
			{
				var newTileView = Instantiate(_buildingPrefab, _buildingContainer);
				// One building view per building definition, placed under the building container.
				newTileView.Initialize(CurrentLayoutConfig.Layout.Buildings[i]);
			}
		}
		#endregion

		public void OnQualityChanged(QualitySettingType qualityType)
		{
			_glueHandler.SetQualitySetting(qualityType);
		}

		#region BOARD ANIMATIONS
		public IPromise AnimateBoardPreExpansion(SO_LayoutConnections targetLayoutConfig)
		{
			if (targetLayoutConfig == null)
			{
				// A null target yields an already resolved promise, so callers' Then chains still
				// run.
				return Promise.Resolved();
			}

			return _expansionHandler.AnimateBoardPreExpansion(Board, targetLayoutConfig.BoardData.Board);
		}

		public IPromise AnimateBoardPostExpansion()
		{
			return _expansionHandler.AnimateBoardPostExpansion();
		}


		#endregion

		public void ChangeBoardSkin(IBoardSkinData boardSkinData, string layoutId, int tileCount)
		{
			// A matching skin Id is skipped only when the current skin is not default; a default
			// skin is always replaced, even by one with the same Id.
			if (_skinData != null && _skinData.SkinId == boardSkinData.SkinId && !_skinData.Default)
			{
				return;
			}

			_skinData = boardSkinData;
			SkinBoardModel();

			// Glue is reapplied for the current layout so it picks up the new skin.
			ApplyGlue(tileCount, layoutId);

			if (_skinData.BGData != null)
			{
				// The skin's Immediate flag decides whether the background changes instantly.
				_background.ChangeThemeEffect(_skinData.BGData, _skinData.Immediate);
			}
		}

		public void ApplyGlue(int tileCount, string layoutId,
		                      SO_LayoutConnections nextLayout = null)
		{
			if (_skinData == null)
			{
				return;
			}

			// The implicit truth test on nextLayout picks the next layout's glue positions and
			// outer glue size when one is given, and the current layout's otherwise.
			var gluePositions = nextLayout ? nextLayout.Layout.Glue : CurrentLayoutConfig.Layout.Glue;
			var outerGlueSize = nextLayout ? nextLayout.OuterGlueSize : CurrentLayoutConfig.OuterGlueSize;
			_glueHandler.ApplyGlue(layoutId, outerGlueSize, gluePositions, _skinData);
		}

		#region Theme skin
		private void SkinBoardModel()
		{
			if (Board == null || _skinData == null)
			{
				return;
			}

			if (CurrentLayoutConfig != null)
			{
				// The board theme is applied only once a layout config exists; the box opener is
				// skinned either way.
				BoardController.SetTheme(_skinData.ThemeLayoutData.Board);
			}

			_boxOpener.SkinBox(_skinData);
		}
		#endregion

		#region LayoutBox
		// Gatcha Box
		public void SetupGatchaBox(bool show)
		{
			if (_gatchaBox == null)
			{
				// Created once and reused, so later calls only toggle it. PositionGatchaBox needs
				// this to have run first.
				_gatchaBox = Instantiate(_gatchaBoxPrefab, TileContainer);
			}

			_gatchaBox.SafeSetActive(show);
		}

		public void PositionGatchaBox(Vector3 position, Quaternion rotation)
		{
			_gatchaBox.transform.position = position;
			_gatchaBox.transform.rotation = rotation;
		}

		// Layout Box
		public void InitializeLayoutBox(string layoutName, Sprite themeLogo)
		{
			_boxOpener.SetupBox(themeLogo, layoutName);
			_boxOpener.SkinBox(_skinData);
			// Inner glue and the gatcha box stay hidden until the box opens; both open methods
			// turn them back on.
			_glueHandler.SetInnerGlueVisibility(false);
			SetupGatchaBox(false);
		}

		public void InitializeTutorialLayoutBox()
		{
			_boxOpener.SetUpTutorialBox();
			_glueHandler.SetInnerGlueVisibility(false);
			SetupGatchaBox(false);
		}

		public IPromise OpenLayoutBox(IGameCameraService gameCameraService)
		{
			Promise openPromise = new Promise();
			StartCoroutine(OpenLayoutBoxRoutine(gameCameraService, openPromise));

			return openPromise;
		}

		public IPromise OpenTutorialBox()
		{
			var openPromise = new Promise();

			_boxOpener.OpenBoard(_boardController.BodyRenderer).Then(() =>
			{
				_glueHandler.SetInnerGlueVisibility(true);
				SetupGatchaBox(true);

				openPromise.Resolve();
			});

			return openPromise;
		}

		private IEnumerator OpenLayoutBoxRoutine(IGameCameraService gameCameraService, Promise openPromise)
		{
			// The camera move lasts 2 seconds and the routine waits the same 2 seconds, so the box
			// starts opening once the camera has arrived.
			gameCameraService.MoveCameraToPosition.Dispatch(new MoveCameraData
			{
				WorldPosition = _openBoxAnchor.position,
				LookAt = Vector3.zero,
				Duration = 2,
				Immediate = false
			});

			yield return new WaitForSeconds(2);

			_boxOpener.OpenBoard(_boardController.BodyRenderer)
			          .Then(() =>
					  {
						  // Resetting the camera back as the box is caching the camera movement and would overing down the camera movement in the battle here
						  // as we have a second party modifying tehcamera position independently without notifying the GameCameraService
						  gameCameraService.ResetCameraDefault.Dispatch();
						  gameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

						  _glueHandler.SetInnerGlueVisibility(true);
						  SetupGatchaBox(true);

						  // The promise resolves only when the camera reports it is back at its
						  // default, and AddOnce drops the listener after that one call.
						  gameCameraService.ResetCameraToDefaultFinished.AddOnce(() => openPromise.Resolve());
					  });
		}
		#endregion
	}
}
