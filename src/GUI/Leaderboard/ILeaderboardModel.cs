/*
 * Holds the global, friends and regional player lists as settable List<BasePlayer> properties and
 * raises LeaderboardModelUpdated with the affected LeaderBoardType. It also returns an int place
 * on each list. No list property exists for Tournament, though the update methods accept any
 * LeaderBoardType.
 */
using System.Collections.Generic;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Player;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Leaderboard {
  public interface ILeaderboardModel {
    Signal<LeaderBoardType> LeaderboardModelUpdated { get; }

    List<BasePlayer> GlobalLeaderboardList { get; set; }
    List<BasePlayer> FriendsLeaderboardList { get; set; }
    List<BasePlayer> RegionalLeaderboardList { get; set; }

    void ClearLists();
    void UpdateLeaderboardList(List<BasePlayer> newItems, LeaderBoardType leaderboardType);
    void UpdateSingleFriendsLeaderboardItem(BasePlayer newItem, LeaderBoardType leaderboardType);
    int GetFriendLeaderboardPlayerPlace();
    int GetGlobalLeaderboardPlayerPlace();
    int GetRegionalLeaderboardPlayerPlace();
  }
}
