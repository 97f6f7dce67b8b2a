/*
 * Shows a closed box in place of a hidden board, then opens it and reveals the board. Initialize
 * must come first. SetupBox or SetUpTutorialBox hides the board model, tiles and buildings and
 * instantiates the box. SkinBox can then recolour a non-tutorial box, and OpenBoard triggers the
 * box animation. Entering the open state schedules a sound sequence with dimmed music; leaving it
 * destroys the box and fades the board in through a shader transition before tiles and buildings
 * appear. The promise from OpenBoard resolves only once the buildings have finished showing.
 */
using UnityEngine;
using BoardKings.Utils.Animation;
using MideRel.Logs;
using RSG;
using BoardKings.Utils.DelayDispatch;
using UnityEngine.UI;
using DG.Tweening;
using BoardKings.Themes.Data;
using BoardKings.GameCamera;
using BoardKings.Types;
using BoardKings.Services;
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;

namespace BoardKings.Board
{
	public class BoardBoxOpener : MonoBehaviour
	{
		const float TILES_SHOW_INTERVAL = 0.05f;
		const float BUILDINGS_SHOW_INTERVAL = 0.2f;
		const float VISH_DURATION = 1f;
		const float BOX_OPEN_SOUND_DELAY = 1.05f;
        const float MUSIC_VOLUME_DIM_FACTOR = .33f;
        const float MUSIC_VOLUME_FADE_OUT_TIME = .2f;
        const string NO_RENDERER_ERROR = "Did not find Renderer on Board";
		/// <summary>
		/// Passed both to SetTrigger and to the closed state's enter and exit promise lookups.
		/// </summary>
		static readonly int OpenHash = Animator.StringToHash("Open");
		/// <summary>
		/// Shader property names on the board material; the transition value runs from 0 to 1
		/// during the reveal.
		/// </summary>
		static readonly string TransitionTextureHash = "_MaskTransition";
		static readonly string TransitionValueHash = "_Transition";

        [SerializeField]
        Transform _boardBoxParent;
		[SerializeField]
		LayoutBox _layoutBoxPrefab;
		[SerializeField]
		TutorialBoxView _tutorialLayoutBoxPrefab;
        [SerializeField]
        GameObject _boardModel;
		[SerializeField]
		Texture _transitionTexture;

        BoardKings.GameCamera.IGameCameraService _gameCameraService;
        ILayoutBox _layoutBox;
		IPathTileController _tilesController;
		IBuildingTileController _buildingsController;
		IDelayedDispatcher _delayedDispatcher;
		IJellyLogger _logger;
        IBKEventService _bkEventService;
        bool _isTutorialBox;
        ISFXManager _sfxManager;
        IMusicManager _musicManager;

        public void Initialize(IJellyLogger logger, BoardKings.GameCamera.IGameCameraService gameCameraService, 
                               IPathTileController tilesController, IBuildingTileController buildingsController, 
                               IDelayedDispatcher delayedDispatcher, IBKEventService bkEventService, 
                               ISFXManager sfxManager, IMusicManager musicManager)
        {
            _logger = logger;
            _gameCameraService = gameCameraService;
			_tilesController = tilesController;
			_buildingsController = buildingsController;
			_delayedDispatcher = delayedDispatcher;
            _bkEventService = bkEventService;
            _sfxManager = sfxManager;
            _musicManager = musicManager;
		}

        public void SetUpTutorialBox()
        {
            ReadyBoard();
            _layoutBox = Instantiate(_tutorialLayoutBoxPrefab, _boardBoxParent);
            // Marks the box as tutorial so SkinBox leaves it untouched until PostBoxOpenAnimation
            // clears the flag.
            _isTutorialBox = true;
        }

		public void SetupBox(Sprite themeLogo, string layoutName)
		{
            ReadyBoard();

			_layoutBox = Instantiate(_layoutBoxPrefab, _boardBoxParent);
			// The label is optional on the prefab, and a null name leaves its text unchanged; the
			// logo below is set without a check.
			if (_layoutBox.LayoutLabel != null && layoutName != null) 
			{
				_layoutBox.LayoutLabel.text = layoutName.ToUpper();
			}
			_layoutBox.Logo.sprite = themeLogo;
		}

		public void SkinBox(IBoardSkinData skinData)
		{
            // Skipped when no box exists, when the tutorial box is up, or when there is no skin
            // data.
            if (_layoutBox == null || _isTutorialBox || skinData == null)  
            {
                return;
            }       
			// Every unlit renderer of the box gets the skin's unlit colour-map material.
			foreach (var renderer in _layoutBox.UnlitThemeRenderers)
			{
				renderer.material = skinData.ColorMapUnlit;
			}

			if (skinData.LayoutNameColor != null && _layoutBox.LayoutLabel != null) 
			{
				_layoutBox.LayoutLabel.color = skinData.LayoutNameColor.Color;
			}

			if (skinData.LayoutOutlineColor != null && _layoutBox.LayoutOutline != null)
			{
				_layoutBox.LayoutOutline.effectColor= skinData.LayoutOutlineColor.Color;
			}
		}

		public IPromise OpenBoard(Renderer boardRenderer)
		{
			Promise openPromise = new Promise();
			BasicClosedAnimationState state = _layoutBox.Animator.GetBehaviour<BasicClosedAnimationState>();
			// Both handlers are hooked before SetTrigger starts the transition.
			state.GetEnterPromise(OpenHash).Then(()=> PreBoxOpenAnimation());
			state.GetExitPromise(OpenHash).Then(()=> PostBoxOpenAnimation(boardRenderer, openPromise));
			_layoutBox.Animator.SetTrigger(OpenHash);
			return openPromise;
		}

		void PreBoxOpenAnimation()
        {
			// The music dim and the sound start 1.05 s after the open state is entered.
			float waitTime = BOX_OPEN_SOUND_DELAY;
            _delayedDispatcher.Dispatch(()=>
            {
                // Volume is captured before dimming so the sound's completion callback can restore
                // it. With 0.9, the music fades to 0.297 over 0.2 s, then back to 0.9 over 0.1 s.
                float currentMusicVolume = _musicManager.Channel.AbsoluteVolume;
                float dimmedVolume = currentMusicVolume * MUSIC_VOLUME_DIM_FACTOR;
                _musicManager.ChangeMusicVolume(MUSIC_VOLUME_FADE_OUT_TIME, dimmedVolume);
                _sfxManager.Play("BoardOpenSequence", false, ()=>
                {
                    _musicManager.ChangeMusicVolume(MUSIC_VOLUME_FADE_OUT_TIME/2, currentMusicVolume);
                });
            }, waitTime); 
        }

		void ReadyBoard()
		{
			// Everything that makes up the board is hidden, so only the box shows until it opens.
			_boardModel.SetActive(false);
			_tilesController.HideAllTiles();
			_buildingsController.HideAllTiles();
		}

		void PostBoxOpenAnimation(Renderer boardRenderer, Promise openPromise)
		{
			// The box is destroyed and its state cleared, so the next setup starts with no box and
			// a non-tutorial flag.
			Destroy(_layoutBox.GameObject);
			_layoutBox = null;
            _isTutorialBox = false;
			_boardModel.SetActive(true);
			// Without a renderer the fade is skipped, but the reveal still finishes so the open
			// promise resolves.
			if (boardRenderer == null)
			{
				_logger.Log(NO_RENDERER_ERROR, LogLevelType.Error);
				PostBoardVishAniation(openPromise);
				return;
			}

			boardRenderer.material.SetTexture(TransitionTextureHash, _transitionTexture);
			// The value starts at 0, then DOTween drives it to 1 over VISH_DURATION (1 s) before
			// the final reveal step.
			boardRenderer.material.SetFloat(TransitionValueHash, 0);
			DOTween.To(()=> 0f, 
					   x=> boardRenderer.material.SetFloat(TransitionValueHash, x), 1f, VISH_DURATION).OnComplete(() =>
			{
				PostBoardVishAniation(openPromise);
			});
		}

		void PostBoardVishAniation(Promise openPromise)
		{
            _bkEventService.PublishEvent(BKEventType.BoardUnboxed);
            // Tiles appear after 0.05 s and buildings after 0.2 s; only the buildings'
            // ShowAllTiles promise is awaited before the open promise resolves.
            _delayedDispatcher.DelayedPromise(TILES_SHOW_INTERVAL).Then(() => _tilesController.ShowAllTiles());
            _delayedDispatcher.DelayedPromise(BUILDINGS_SHOW_INTERVAL).Then(() => _buildingsController.ShowAllTiles().Then(() => openPromise.Resolve()));
		}
	}
}
