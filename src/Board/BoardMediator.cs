/*
 * Drives the board view from game signals and board data. After injection, Initialize hands
 * services and cranes to the view, enables the board and registers itself as the board displayer.
 * Enabling the board clears the listeners and, when enabled, subscribes to board initialization,
 * expansion animations, quality changes and shadow redraws. When the board is initialized,
 * SetBoardLayout loads the layout, updates the model, places the gatcha box and then announces
 * that creation has finished. Skin changes, expansion requests and layout-box opening are
 * forwarded to the view as promise chains.
 */
using BoardKings.Building.BuildingLoader;
using UnityEngine;
using BoardKings.Layouts.Definitions;
using BoardKings.Path;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Themes.Data;
using MideRel.Logs;
using BoardKings.Logs;
using BoardKings.Audio.SFX;
using BoardKings.Audio.Music;
using BoardKings.Board.Signals;
using BoardKings.Themes.Signals;
using BoardKings.Services;
using BoardKings.Effects;
using BoardKings.EffectCamera;
using BoardKings.GameCamera;
using BoardKings.Path.Data;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Game.DisplayManager;
using RSG;

namespace BoardKings.Board
{
	public class BoardMediator : BasicBoardMediator, IBoardDisplayer, IDisplayer
	{
		[Inject] public BoardView MediatedBoardView { get; private set; }

		[Inject] public ShadowRecordSignal ShadowRecordSignal { get; private set; }
		[Inject] public ICraneLoader CraneLoader { get; private set; }
		[Inject] public IBKLoggingService BKLoggingService { get; private set; }
		[Inject] public ISFXManager SFXManager { get; private set; }
		[Inject] public IMusicManager MusicManager { get; private set; }
		[Inject] public IQualitySettingsService QualitySettingsService { get; private set; }
		[Inject] public IPathTileController PathTileController { get; private set; }
		[Inject] public IBuildingTileController BuildingTileController { get; private set; }
		[Inject] public IDisplayManager DisplayManager { get; private set; }
		[Inject] public IGameCameraService GameCameraService { get; private set; }

		[Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
		[Inject] public IBKEventService BKEventService { get; private set; }

		// BOARD SIGNALS
		[Inject] public BoardInitializedSignal BoardInitializedSignal { get; private set; }
		[Inject] public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }
		[Inject] public PlayPreExpandAnimationSignal PlayPreExpandAnimationSignal { get; private set; }
		[Inject] public PlayPostExpandAnimationSignal PlayPostExpandAnimationSignal { get; private set; }
		[Inject] public BoardGraphicChangedSignal BoardGraphicChangedSignal { get; private set; }
		[Inject] public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

		private const string LOGGER_PREFIX = "board";
		private IJellyLogger _logger;

		private string _currentLayoutId;
		private SO_LayoutConnections _currentLayoutConfig;
		/// <summary>
		/// Lifts the gatcha box 0.2 units above its path tile position.
		/// </summary>
		private readonly Vector3 GATCHA_TILE_OFFSET = new Vector3(0f, 0.2f, 0f);

		public Mesh CurrentNavigationMesh { get; private set; }

		public BGEffectDriver BGEffect => MediatedBoardView.BGEffect;

		public override BasicBoardView MediatedView => MediatedBoardView;

		[PostConstruct]
		public void Initialize()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

			// Copies the view's center anchor position into the model, so the board's world
			// position can be read from there.
			BoardModel.BoardWorldPosition = MediatedView.BoardCenterPosition;

			CraneLoader.SetCranes(MediatedBoardView.Cranes);
			MediatedBoardView.Initialize(_logger, QualitySettingsService,
			                             SFXManager, MusicManager,
			                             ThemeAssetLoader, GameCameraService,
			                             PathTileController, BuildingTileController,
			                             DelayedDispatcher,
			                             BKEventService);
			// Enabling here subscribes to the board signals right after injection, before any
			// board is initialized.
			EnableDisableBoard(true);
			DisplayManager.RegisterDisplayer<IBoardDisplayer>(this);
		}

		public override void EnableDisableBoard(bool enabled)
		{
			base.EnableDisableBoard(enabled);

			// Clearing first keeps repeated enable calls from stacking duplicate listeners; a
			// disabled board ends with none of these listeners.
			RemoveAllListeners();

			if (enabled)
			{
				RegisterToSignals();
			}
		}

		public override void OnRegister()
		{
			ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
			// Removing before adding keeps this method from registering the forwarding of shadow
			// redraws to BoardGraphicChangedSignal twice.
			MediatedBoardView.RedrawShadowsSignal.RemoveListener(BoardGraphicChangedSignal.Dispatch);
			MediatedBoardView.RedrawShadowsSignal.AddListener(BoardGraphicChangedSignal.Dispatch);
			base.OnRegister();
		}

		public override void OnRemove()
		{
			ApplyNewThemeSignal.RemoveListener(OnBoardSkinChanged);
			QualitySettingsService.QualityChangedSignal.RemoveListener(OnQualityChanged);

			base.OnRemove();
		}

		private void RegisterToSignals()
		{
			BoardInitializedSignal.AddListener(OnBoardInitialized);
			PlayPreExpandAnimationSignal.AddListener(OnPreExpandAnimationRequested);
			PlayPostExpandAnimationSignal.AddListener(OnPostExpandAnimationRequested);

			QualitySettingsService.QualityChangedSignal.AddListener(OnQualityChanged);
			MediatedBoardView.RedrawShadowsSignal.AddListener(BoardGraphicChangedSignal.Dispatch);
		}

		private void RemoveAllListeners()
		{
			BoardInitializedSignal.RemoveListener(OnBoardInitialized);
			PlayPreExpandAnimationSignal.RemoveListener(OnPreExpandAnimationRequested);
			PlayPostExpandAnimationSignal.RemoveListener(OnPostExpandAnimationRequested);
			// This removes every listener on RedrawShadowsSignal, including the
			// BoardGraphicChangedSignal forwarding added in OnRegister; RegisterToSignals adds it
			// back.
			MediatedBoardView.RedrawShadowsSignal.RemoveAllListeners();
		}

		private void OnBoardInitialized()
		{
			SetBoardLayout(BoardModel.LayoutId);
		}

		public IPromise<SO_LayoutConnections> SetBoardLayout(string layoutId, bool silent = false)
		{
			InitDefaultTheme();

			// The Id is stored at once, while the config is stored only when the layout change
			// resolves.
			_currentLayoutId = layoutId;

			var promise = ChangeLayout(layoutId)
				.Then(layoutConfig =>
				{
					_currentLayoutConfig = layoutConfig;

					// These steps run in order: the new board is announced, the navigation mesh
					// that the view set in SetupBoard is copied, glue for the current path tile
					// count is applied, and path tiles and definitions are initialized. The gatcha
					// box is placed next, and only then does BoardCreationFinishedSignal fire, so
					// its listeners see a finished board.
					ApplyingNewBoardSignal.Dispatch(layoutConfig);

					CurrentNavigationMesh = MediatedBoardView.CurrentNavigationMesh;
					MediatedBoardView.ApplyGlue(BoardModel.PathTileCount, BoardModel.LayoutId);

					PathTileController.Initialize(MediatedView.TilesController);

					BoardModel.InitializeDefinitions(layoutConfig.Layout);

					CreateGatchaBox();

					BoardCreationFinishedSignal.Dispatch();
				});
			return promise;
		}

		private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
		{
			skinDataPromise
				.Then(skinData =>
				{
					// The view skips a skin whose Id matches the current non-default one, so
					// repeated dispatches of the same skin do not reskin the board.
					MediatedBoardView.ChangeBoardSkin(skinData, BoardModel.LayoutId, BoardModel.PathTileCount);
				});
		}

		private void OnPreExpandAnimationRequested(string layoutId, int targetTileCount, System.Action onEnd)
		{
			// The chain fetches the next layout, animates the board toward it, applies glue for
			// the target tile count from that layout, and only then calls onEnd. If the layout
			// comes back null, the animation resolves at once and the glue falls back to the
			// current layout.
			LayoutProvider.GetLayout(layoutId)
			              .Then(nextLayout =>
			              {
				              MediatedBoardView.AnimateBoardPreExpansion(nextLayout)
				                               .Then(() =>
				                               {
					                               MediatedBoardView.ApplyGlue(targetTileCount,
					                                                           BoardModel.LayoutId,
					                                                           nextLayout);
				                               })
				                               .Then(onEnd);
			              });
		}

		private void OnPostExpandAnimationRequested(System.Action onEnd)
		{
			MediatedBoardView.AnimateBoardPostExpansion()
			                 .Then(onEnd);
		}

		private void OnQualityChanged(QualitySettingType qualityType)
		{
			MediatedBoardView.OnQualityChanged(qualityType);
		}

		private void CreateGatchaBox()
		{
			// The box is created on the first call and shown only when IsOwnBoard is true.
			MediatedBoardView.SetupGatchaBox(BoardModel.IsOwnBoard);
			if (!BoardModel.IsOwnBoard)
			{
				return;
			}

			var gatchaData = BoardModel.GetFirstBuildingByType(BuildingType.Gatcha);
			// Hide Gatcha Box if not found on board
			if (gatchaData == null)
			{
				MediatedBoardView.SetupGatchaBox(false);
				return;
			}

			var tile = BoardModel.GetPathTileByBuildingId(gatchaData.BuildingIndex);

			// The box faces along the tile's Right vector and sits GATCHA_TILE_OFFSET above the
			// tile.
			var rot = Quaternion.LookRotation(tile.Right);
			MediatedBoardView.PositionGatchaBox(tile.Position + GATCHA_TILE_OFFSET, rot);
		}

		// LayoutBox
		public void InitializeLayoutBox(string layoutName)
		{
			// The logo comes from the theme loader for the model's current skin.
			MediatedBoardView.InitializeLayoutBox(layoutName, ThemeAssetLoader.LoadThemeLogo(BoardModel.Skin));
		}

		public void InitializeTutorialLayoutBox()
		{
			MediatedBoardView.InitializeTutorialLayoutBox();
		}

		public IPromise OpenLayoutBox()
		{
			// Make sure we hse the right shadow quality (this is reset every time ew change the scene, since the shadow
			// quality scriptable object doesn't change). Dispatching this signal to true with float.MaxValue -> no limit to the frames updated + it resets the flag in the shadownablemesh
			ShadowRecordSignal.Dispatch(true, float.MaxValue);

			return MediatedBoardView.OpenLayoutBox(GameCameraService)
			                        .Then(() =>
			                        {
				                        // One second after the box finishes opening, shadow
				                        // recording is switched off again with a zero frame limit.
				                        DelayedDispatcher.DelayedPromise(1f)
				                                         .Then(() => ShadowRecordSignal.Dispatch(false, 0f));
			                        });
		}

		public IPromise OpenTutorialBox()
		{
			// Make sure we hse the right shadow quality (this is reset every time ew change the scene, since the shadow
			// quality scriptable object doesn't change). Dispatching this signal to true with float.MaxValue -> no limit to the frames updated + it resets the flag in the shadownablemesh
			ShadowRecordSignal.Dispatch(true, float.MaxValue);

			return MediatedBoardView.OpenTutorialBox()
			                        .Then(() =>
			                        {
										// As in OpenLayoutBox, recording stops one second after
										// the tutorial box opens.
										DelayedDispatcher.DelayedPromise(1f)
														 .Then(() => ShadowRecordSignal.Dispatch(false, 0f));
			                        });
		}

		Vector3 IBoardDisplayer.GetBoardBorder(Vector3 direction)
		{
			// An explicit interface method cannot be called by its simple name, so this call
			// resolves to the inherited GetBoardBorder instead of recursing.
			return GetBoardBorder(direction);
		}
	}
}
