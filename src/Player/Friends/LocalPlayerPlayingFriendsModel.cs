/*
 * Keeps the local player's friends in a dictionary keyed by public player id, so every lookup and
 * membership check goes through that id. Friends are added or replaced through UpdateFriend and
 * all removed by ClearFriends. The logger used for rejected entries is fetched after injection, so
 * Initialize must run before UpdateFriend can log.
 */
using System.Collections.Generic;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.Player.Friends
{
    public class LocalPlayerPlayingFriendsModel : ILocalPlayerPlayingFriendsModel
    {
        private readonly Dictionary<string, BasePlayer> _friendByPublicId =
            new Dictionary<string, BasePlayer>();

        private const string LOGGER_PREFIX = "PlayingFriendsModel";
        private IJellyLogger _logger;

        #region System Injections

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        #endregion

        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public int FriendCount
        {
            get { return _friendByPublicId.Count; }
        }

        public void ClearFriends()
        {
            _friendByPublicId.Clear();
        }

        public bool TryGetByPublicPlayerId(string publicPlayerId, out BasePlayer friendBasePlayer)
        {
            return _friendByPublicId.TryGetValue(publicPlayerId, out friendBasePlayer);
        }

        /// <summary>
        /// Adds or replaces: a friend whose id is already present overwrites the old entry, so
        /// there is one entry per id. A player with a null or empty id is logged as an error and
        /// not stored.
        /// </summary>
        public void UpdateFriend(BasePlayer friendBasePlayer)
        {
            if (string.IsNullOrEmpty(friendBasePlayer.PublicPlayerId))
            {
                _logger.Log("Cannot handle friends with no public id", LogLevelType.Error);
                return;
            }

            _friendByPublicId[friendBasePlayer.PublicPlayerId] = friendBasePlayer;
        }

        public ICollection<BasePlayer> GetFriendsCollection()
        {
            // Returns the dictionary's live value collection, not a snapshot, so it reflects later
            // updates and clears.
            return _friendByPublicId.Values;
        }

        public bool IsFriend(BasePlayer player)
        {
            // Null players and players without an id are never friends, which matches UpdateFriend
            // never storing them.
            if (player == null || player.PublicPlayerId.IsNullOrEmpty())
            {
                return false;
            }

            return _friendByPublicId.ContainsKey(player.PublicPlayerId);
        }
    }
}
