/*
 * Holds the tutorial's saved progress and its fake opponents. After injection it loads
 * TutorialPersistentData through LanviTor under one fixed key and indexes the baked players from
 * TutorialConsts by id. InitializeTutorialState ties the state to the current player id.
 * ApplyTutorialFinishedState marks completion and may show stored login rewards, and
 * ClearUnconvertedTutorialState deletes the state. Unknown player ids fall back to a shared
 * default player and log a warning.
 */
#pragma warning disable
using System.Collections.Generic;
using BoardKings.External.Facebook;
using BoardKings.Game.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Economy;
using MideRel.Extensions;
using MideRel.SaveManger;

namespace BoardKings.Tutorial
{
	public class TutorialModel : ITutorialModel
	{
		private const string PLAYER_PREFS_TUTORIAL_DATA = "tutorial_data";

		private const string UNABLE_FIND_TUTORIAL_PLAYER_FORMAT = "Unable to find player of ID {0}";

		/// <summary>
		/// Stores references to the TutorialConsts.TutorialBakedPlayers objects, so changes made
		/// through this dictionary show in that array too.
		/// </summary>
		private readonly Dictionary<string, MinglePlayer> _registeredTutorialPlayers = new Dictionary<string, MinglePlayer>();

		public TutorialModel()
		{
		}

		/// <summary>
		/// Runs once injection is done; loading and registering do not depend on each other.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			LoadTutorialState();
			RegisterTutorialPlayers();
		}

	    /// <summary>
	    /// Returned for any id that is not registered; callers get this same instance every time.
	    /// </summary>
	    private static readonly MinglePlayer DefaultTutorialPlayer = new MinglePlayer()
	    {
	        Name = "Tutorial Player",
            Score = 20,
            Resources = BKResource.Zero
    };

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBKFacebookService BkFacebookService { get; private set; }

		[Inject]
		public DisplayLoginRewardsSignal DisplayLoginRewardsSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }


		public TutorialPersistentData TutorialState 
		{
			get;
			private set;
		}

		/// <summary>
		/// True only when the tutorial is finished and Facebook is not logged in; false when no
		/// state was loaded.
		/// </summary>
		public bool IsUnconvertedTutorialPlayer 
		{
			get {
				return TutorialState != null && TutorialState.IsTutorialFinished && !BkFacebookService.IsLoggedIn;
			}
		}

		public bool IsTutorialInProgress 
		{
			get {
				return PlayerModel.IsOnTutorial && TutorialState != null && !TutorialState.IsTutorialFinished;
			}	
		}

		private void RegisterTutorialPlayers()
		{
			foreach (var tutorialPlayer in TutorialConsts.TutorialBakedPlayers)
			{
				_registeredTutorialPlayers[tutorialPlayer.PublicPlayerId] = tutorialPlayer;
			}
		}

		public void InitializeTutorialState()
		{
			// Keeps the loaded state only when it belongs to the current player, and otherwise
			// replaces it.
			bool shouldCreateNewData = TutorialState == null || TutorialState.PlayerId != PlayerModel.PublicPlayerId;
			if (shouldCreateNewData)
			{
				TutorialState = new TutorialPersistentData();
			}

			// A newly created state has a null PlayerId, so it is always stamped and saved here.
			var shouldUpdatePlayerId = TutorialState.PlayerId.IsNullOrEmpty() ||
			                           TutorialState.PlayerId != PlayerModel.PublicPlayerId;
			if (shouldUpdatePlayerId)
			{
				TutorialState.PlayerId = PlayerModel.PublicPlayerId;
				SaveTutorialState();
			}
		}

		public void ApplyTutorialFinishedState()
		{
			// The early return means rewards are dispatched only on the transition to finished,
			// not on repeat calls.
			if (TutorialState == null || TutorialState.IsTutorialFinished)
			{
				return;
			}
			TutorialState.IsTutorialFinished = true;
			SaveTutorialState();
			// IsTutorialFinished is already true at this point, so this test reduces to "Facebook
			// is logged in".
			if (!IsUnconvertedTutorialPlayer)
			{
				if (TutorialState.LoginRewards.HasValue)
				{
					DisplayLoginRewardsSignal.Dispatch(TutorialState.LoginRewards.Value);
				}
			}
		}

		public void SaveTutorialState()
		{
			LanviTor.SaveObject(PLAYER_PREFS_TUTORIAL_DATA, TutorialState, false);
		}

		public void ClearUnconvertedTutorialState()
		{
			TutorialState = null;
			LanviTor.DeleteKey(PLAYER_PREFS_TUTORIAL_DATA, false);
		}

		/// <summary>
		/// tutorialPlayers must be non-empty, or the modulo divides by zero. The index wraps, so
		/// with 2 given players the 5 registered ones take names from players 0,1,0,1,0 in
		/// dictionary enumeration order.
		/// </summary>
		public void ApplyRandomTutorialPlayers(List<BasePlayer> tutorialPlayers)
		{
			var playerIndex = 0;
			foreach (var registeredTutorialPlayer in _registeredTutorialPlayers)
			{
				var registeredPlayer = registeredTutorialPlayer.Value;
				var facebookPlayer = tutorialPlayers[playerIndex];
				registeredPlayer.Name = facebookPlayer.Name;
				registeredPlayer.ImageId = facebookPlayer.ImageId;
				playerIndex = (playerIndex + 1) % tutorialPlayers.Count;
			}
		}

	    public MinglePlayer GetTutorialPlayer(string publicPlayerId)
	    {
		    MinglePlayer tutorialPlayer = null;
		    if (_registeredTutorialPlayers.TryGetValue(publicPlayerId, out tutorialPlayer))
		    {
			    return tutorialPlayer;
		    }
            BKLoggingService.Log(string.Format(UNABLE_FIND_TUTORIAL_PLAYER_FORMAT, publicPlayerId), MideRel.Logs.LogLevelType.Warn);
            return DefaultTutorialPlayer;
        }

		private void LoadTutorialState()
		{
			TutorialState = LanviTor.Load(PLAYER_PREFS_TUTORIAL_DATA, (TutorialPersistentData)null);
		}

		/// <summary>
		/// Requires SelectedAvatar to be set, or .Value throws. Remove drops only the first
		/// matching id from the copied list.
		/// </summary>
		public int GenerateRandomAvatarNonSelected()
		{
			var avatars = new List<int>(TutorialState.AvailableAvatarIds);
			avatars.Remove(TutorialState.SelectedAvatar.Value);
            return avatars.GetRandom();
		}
	}
}
