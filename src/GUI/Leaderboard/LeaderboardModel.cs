/*
 * Holds the global, regional and friends leaderboards as lists of players and tells listeners
 * through LeaderboardModelUpdated whenever one of them changes. Each incoming list is copied,
 * sorted by descending Score and then by OriginalName, and stored for its board type, and the
 * signal is dispatched with that type. A single friend entry can be swapped in by PublicPlayerId,
 * after which the friends list is sorted again. The rank queries look for the local player in a
 * stored list and return a 1-based place, or 0 when the list is empty or the player is absent.
 */
namespace BoardKings.GUI.Leaderboard
{
    using BoardKings.Logs;
    using BoardKings.Player;
    using MideRel.Extensions;
    using MideRel.Logs;
    using System.Collections.Generic;
    using System.Linq;
    using strange.extensions.signal.impl;

    public class LeaderboardModel : ILeaderboardModel
    {
        #region Signals

        /// <summary>
        /// Dispatched with the board type after each update call, even when SortAndTrimList logged
        /// a null list and left the stored list unchanged.
        /// </summary>
        public Signal<Communication.LeaderBoardType> LeaderboardModelUpdated
        {
            get;
            private set;
        }

        #endregion

        #region Dependencies

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        #endregion

        #region ctor

        /// <summary>
        /// The signal is created before any listener can subscribe, and ClearLists gives all three
        /// properties an empty list so FriendCount and the rank queries work before the first
        /// update.
        /// </summary>
        public LeaderboardModel()
        {
            LeaderboardModelUpdated = new Signal<Communication.LeaderBoardType>();

            ClearLists();
        }

        #endregion

        #region Apublic proerties

        public List<BasePlayer> GlobalLeaderboardList { get; set; }

        public List<BasePlayer> FriendsLeaderboardList { get; set; }

        public List<BasePlayer> RegionalLeaderboardList { get; set; }

        #endregion

        #region ILeaderboardModel

        /// <summary>
        /// Assigns new list instances rather than emptying the old ones, so anyone still holding a
        /// previous list reference keeps its old contents.
        /// </summary>
        public void ClearLists()
        {
            GlobalLeaderboardList = new List<BasePlayer>();
            FriendsLeaderboardList = new List<BasePlayer>();
            RegionalLeaderboardList = new List<BasePlayer>();
        }

        /// <summary>
        /// A null newItems is logged and ignored, but listeners are still notified, so they reread
        /// the unchanged stored list for that type.
        /// </summary>
        public void UpdateLeaderboardList(List<BasePlayer> newItems, Communication.LeaderBoardType leaderboardType)
        {
            SortAndTrimList(newItems, leaderboardType);
            LeaderboardModelUpdated.Dispatch(leaderboardType);
        }

        /// <summary>
        /// Any type other than Friends returns without sorting or dispatching. If no stored entry
        /// has newItem's PublicPlayerId, nothing is added and the list is only sorted again.
        /// </summary>
        public void UpdateSingleFriendsLeaderboardItem(BasePlayer newItem, Communication.LeaderBoardType leaderboardType)
        {
            if (leaderboardType != Communication.LeaderBoardType.Friends)
            {
                return;
            }

            UpdateItemOnFriendsList(newItem);
            // Sorting again is needed because the replaced entry's Score may move it up or down
            // the ranking.
            SortAndTrimList(FriendsLeaderboardList, leaderboardType);
            LeaderboardModelUpdated.Dispatch(leaderboardType);
        }

        /// <summary>
        /// Returns 0 both for an empty list and for a player not found, so 0 cannot tell those
        /// cases apart; found places start at 1.
        /// </summary>
        public int GetFriendLeaderboardPlayerPlace()
        {
            if (FriendsLeaderboardList.IsNullOrEmpty())
            {
                return 0;
            }

            return GetPlayerPositionInLeaderboard(FriendsLeaderboardList);
        }

        public int GetGlobalLeaderboardPlayerPlace()
        {
            if (GlobalLeaderboardList.IsNullOrEmpty())
            {
                return 0;
            }

            return GetPlayerPositionInLeaderboard(GlobalLeaderboardList);
        }

        public int GetRegionalLeaderboardPlayerPlace()
        {
            if (RegionalLeaderboardList.IsNullOrEmpty())
            {
                return 0;
            }

            return GetPlayerPositionInLeaderboard(RegionalLeaderboardList);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Counts entries after the null PublicPlayerId filter applied in SortAndTrimList.
        /// </summary>
        public int FriendCount => FriendsLeaderboardList.Count;

        #endregion

        #region Private Methods

        /// <summary>
        /// Every entry with a matching PublicPlayerId is replaced, not only the first one; an empty
        /// or null list leaves the method without changes.
        /// </summary>
        private void UpdateItemOnFriendsList(BasePlayer item)
        {
            if (FriendsLeaderboardList.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < FriendsLeaderboardList.Count; i++)
            {
                if (item.PublicPlayerId == FriendsLeaderboardList[i].PublicPlayerId)
                {
                    FriendsLeaderboardList[i] = item;
                }
            }
        }

        /// <summary>
        /// The stored list is always a new list, so the caller's list is never reordered. No entry
        /// limit is applied here; the mediator caps the displayed rows at 100.
        /// </summary>
        private void SortAndTrimList(List<BasePlayer> items, Communication.LeaderBoardType leaderboardType)
        {
            if (items == null)
            {
                BKLoggingService.Log("Leaderboard added items list is null", LogLevelType.Error);
                return;
            }

            switch (leaderboardType)
            {
                case Communication.LeaderBoardType.Global:
                    GlobalLeaderboardList = TrimList(new List<BasePlayer>(items));
                    break;
                case Communication.LeaderBoardType.Regional:
                    RegionalLeaderboardList = TrimList(new List<BasePlayer>(items));
                    break;
                case Communication.LeaderBoardType.Friends:
                    // Only the friends board drops entries whose PublicPlayerId is null; global
                    // and regional keep every entry.
                    FriendsLeaderboardList = TrimList(new List<BasePlayer>(items.Where(player => player.PublicPlayerId != null)));
                    break;
                default:
                    JalsaVio.Log("Unrecognized leaderboard type !", LogLevelType.Error);
                    return;
            }
        }

        /// <summary>
        /// Sorts only and removes nothing. Example: (50, "Bo"), (80, "Al"), (50, "Ann") becomes Al
        /// 80, Ann 50, Bo 50, with equal scores ordered by OriginalName.
        /// </summary>
        private List<BasePlayer> TrimList(List<BasePlayer> items)
        {
            return items.OrderByDescending(x => x.Score).ThenBy(x => x.OriginalName).ToList();
        }

        /// <summary>
        /// Compares each entry with a fresh clone of the local player using BasePlayer's ==
        /// operator, and returns index + 1 for the first match (index 0 gives place 1), or 0 if
        /// nothing matches.
        /// </summary>
        private int GetPlayerPositionInLeaderboard(List<BasePlayer> targetLeaderboard)
        {
            BasePlayer playerRef = PlayerModel.GetBasePlayerClone();

            for (int i = 0; i < targetLeaderboard.Count; i++)
            {
                BasePlayer player = targetLeaderboard[i];

                if (player == playerRef)
                {
                    return i + 1;
                }
            }

            return 0;
        }
        #endregion
    }
}
