/*
 * Loads the sign, occupy mini-game and take-back mini-game prefabs for the campaign's occupy type,
 * and serves all three from persistent pools. Initialize must run before any Provide or Return
 * call, because it creates the pools. The Return methods clean a sign or take-back view before
 * pooling it.
 */
using System;
using BoardKings.GUI.Base;
using BoardKings.MiniGames.Occupy;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.Tournament;
using UnityEngine;

namespace BoardKings.Occupy
{
	public class OccupyService : IOccupyService
	{
		private const string OCCUPY_SIGN_PATH_FORMAT = "Occupy/{0}";

		private const string OCCUPY_MINIGAME_PATH_FORMAT = "Occupy/Occupy{0}Minigame";

		private const string TAKEBACK_MINIGAME_PATH_FORMAT = "Occupy/Takeback{0}Minigame";

		private OccupyType _occupyType;

		private FastPool _occupySignPool;

		private FastPool _occupyMinigamePool;

		private FastPool _takebackMinigamePool;

		public OccupyType OccupyType => _occupyType;

		[Inject]
		public ITournamentCampaignService TournamentCampaignService
		{
			get;
			private set;
		}

		public void Initialize()
		{
			int tournamentCampaignOccupyType = TournamentCampaignService.TournamentCampaignOccupyType;
			// An unknown campaign value keeps the previous type, which is the enum default on the
			// first run.
			if (Enum.IsDefined(typeof(OccupyType), tournamentCampaignOccupyType))
			{
				_occupyType = (OccupyType)tournamentCampaignOccupyType;
			}
			// Paths come from the enum name. For example, a type named X loads "Occupy/X",
			// "Occupy/OccupyXMinigame" and "Occupy/TakebackXMinigame".
			Player3DProfileView player3DProfileView = Resources.Load<Player3DProfileView>(string.Format(OCCUPY_SIGN_PATH_FORMAT, _occupyType.ToString()));
			GameObject occupyMinigamePrefab = Resources.Load<GameObject>(string.Format(OCCUPY_MINIGAME_PATH_FORMAT, _occupyType.ToString()));
			GameObject takebackMinigamePrefab = Resources.Load<GameObject>(string.Format(TAKEBACK_MINIGAME_PATH_FORMAT, _occupyType.ToString()));
			_occupySignPool = FastPoolManager.CreatePool(player3DProfileView.gameObject, persist: true);
			_occupySignPool.ParentOnCache = true;
			_occupyMinigamePool = FastPoolManager.CreatePool(occupyMinigamePrefab, persist: true);
			_occupyMinigamePool.ParentOnCache = true;
			// Only the occupy mini-game pool notifies its items through an interface; the
			// take-back pool is explicitly set to none.
			_occupyMinigamePool.NotificationType = PoolItemNotificationType.Interface;
			_takebackMinigamePool = FastPoolManager.CreatePool(takebackMinigamePrefab, persist: true);
			_takebackMinigamePool.ParentOnCache = true;
			_takebackMinigamePool.NotificationType = PoolItemNotificationType.None;
		}

		public Player3DProfileView ProvideOccupySign()
		{
			return _occupySignPool.FastInstantiate<Player3DProfileView>();
		}

		public void ReturnOccupySign(Player3DProfileView occupySign)
		{
			// Cleanup runs before pooling, so the sign drops its picture loader and restores its
			// shared material.
			occupySign.Cleanup();
			_occupySignPool.FastDestroy(occupySign.gameObject);
		}

		public MiniGameOccupyView ProvideOccupyMinigame()
		{
			return _occupyMinigamePool.FastInstantiate<MiniGameOccupyView>();
		}

		public OccupyTakeBackView ProvideTakebackMinigame()
		{
			return _takebackMinigamePool.FastInstantiate<OccupyTakeBackView>();
		}

		public void ReturnOccupyMinigame(MiniGameOccupyView minigame)
		{
			_occupyMinigamePool.FastDestroy(minigame.gameObject);
		}

		public void ReturnTakebackMinigame(OccupyTakeBackView minigame)
		{
			minigame.Cleanup();
			_takebackMinigamePool.FastDestroy(minigame.gameObject);
		}
	}
}
