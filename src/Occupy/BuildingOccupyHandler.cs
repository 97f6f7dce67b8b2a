/*
 * Drives a building's occupy visuals: the occupy mini-game, the occupy sign and the take-back
 * animation, each borrowed from IOccupyService and returned to it. Initialize must run before the
 * show, occupy and take-back methods, because they use the services it stores. Finishing the
 * mini-game shows the sign for its occupier and publishes BuildingOccupied. Cleanup returns
 * whatever is still borrowed.
 */
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GUI.Base;
using BoardKings.MiniGames.Occupy;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Services;
using BoardKings.Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace BoardKings.Occupy
{
	public class BuildingOccupyHandler : MonoBehaviour
	{
		[SerializeField]
		private Transform _modelRoot;

		private Transform _occupyAnchor;

		private IProfilePictureProvider _profilePictureProvider;

		private IGameCameraService _gameCameraService;

		private ISFXManager _sfxManager;

		private IOccupyService _occupyService;

		private IBKEventService _bkEventService;

		private MiniGameOccupyView _occupyMiniGame;

		private OccupyTakeBackView _occupyTakeBack;

		private Player3DProfileView _occupySign;

		/// <summary>
		/// Unity's == null also treats a destroyed anchor as missing, so the position then falls
		/// back to the model root.
		/// </summary>
		private Vector3 _occupyPosition => 
			(!(_occupyAnchor == null)) ? _occupyAnchor.position : _modelRoot.position;

		public void Initialize(IProfilePictureProvider profilePictureProvider, IGameCameraService gameCameraService, ISFXManager sfxManager, IOccupyService occupyService, IBKEventService bkEventService)
		{
			_occupyService = occupyService;
			_profilePictureProvider = profilePictureProvider;
			_gameCameraService = gameCameraService;
			_sfxManager = sfxManager;
			_bkEventService = bkEventService;
		}

		public void SetOccupyAnchor(Transform occupyAnchor)
		{
			_occupyAnchor = occupyAnchor;
		}

		public void Cleanup()
		{
			_occupyAnchor = null;
			if (_occupySign != null)
			{
				_occupyService.ReturnOccupySign(_occupySign);
				_occupySign = null;
			}
			ResetOccupyMiniGame();
			// The take-back finish handler is reused here to return a take-back view that is still
			// active.
			OnTakeBackAnimationFinished();
		}

		public void ShowOccupySequence(bool interactive, BasePlayer occupiedBy)
		{
			ShowHideOccupySign(show: false);
			// An unfinished earlier mini-game is completed rather than dropped. Its occupier gets
			// the sign, the event fires, and the mini-game goes back to the pool before the new
			// one is fetched.
			if (_occupyMiniGame != null)
			{
				OnOccupyMiniGameFinished();
			}
			_occupyMiniGame = _occupyService.ProvideOccupyMinigame();
			_occupyMiniGame.transform.SetParent(base.transform, worldPositionStays: false);
			_occupyMiniGame.MiniGameFinished.AddListener(OnOccupyMiniGameFinished);
			// Passes the occupy point both in world space and relative to the model root.
			_occupyMiniGame.SetupMinigame(_occupyPosition, _modelRoot.InverseTransformPoint(_occupyPosition), interactive);
			_occupyMiniGame.SetupOccupyView(occupiedBy, _profilePictureProvider, _modelRoot, _occupyAnchor);
		}

		public void OccupyBuilding(BasePlayer player)
		{
			ShowHideOccupySign(show: true);
			// If player is null, SetupView cleans the sign instead of filling it.
			_occupySign.SetupView(player, _profilePictureProvider, _modelRoot, _occupyAnchor);
		}

		public void TakeBackBuilding(BasePlayer occupiedBy)
		{
			ShowHideOccupySign(show: false);
			_sfxManager.Play("TakeBackBuilding");
			_occupyTakeBack = _occupyService.ProvideTakebackMinigame();
			_occupyTakeBack.transform.SetParent(base.transform, worldPositionStays: false);
			_occupyTakeBack.transform.localRotation = Quaternion.identity;
			_occupyTakeBack.transform.position = _occupyPosition;
			_occupyTakeBack.Initialize(occupiedBy, _profilePictureProvider, _gameCameraService, _modelRoot, _occupyAnchor);
			// AddOnce runs the handler a single time, and that handler returns the view to the
			// service.
			_occupyTakeBack.OnTakeBackAnimationFinished.AddOnce(OnTakeBackAnimationFinished);
		}

		private void OnOccupyMiniGameFinished()
		{
			// The listener is removed first, so the pooled view does not call this handler again
			// after it is reused.
			_occupyMiniGame.MiniGameFinished.RemoveListener(OnOccupyMiniGameFinished);
			// Occupier is read here, before the reset below returns the view to the pool.
			OccupyBuilding(_occupyMiniGame.Occupier);
			ResetOccupyMiniGame();
			_bkEventService.PublishEvent(BKEventType.BuildingOccupied);
		}

		private void ResetOccupyMiniGame()
		{
			if (!(_occupyMiniGame == null))
			{
				_occupyMiniGame.ForceMiniGameCleanup();
				_occupyService.ReturnOccupyMinigame(_occupyMiniGame);
				_occupyMiniGame = null;
			}
		}

		private void OnTakeBackAnimationFinished()
		{
			if (!(_occupyTakeBack == null))
			{
				_occupyService.ReturnTakebackMinigame(_occupyTakeBack);
				_occupyTakeBack = null;
			}
		}

		public void ShowHideOccupySign(bool show)
		{
			// The sign is fetched on first show and kept while hidden. Hiding never returns it;
			// only Cleanup does.
			if (show && _occupySign == null)
			{
				_occupySign = _occupyService.ProvideOccupySign();
				_occupySign.transform.SetParent(base.transform);
			}
			if (_occupySign != null)
			{
				_occupySign.gameObject.SetActive(show);
			}
		}
	}
}
