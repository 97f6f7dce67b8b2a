/*
 * Builds fake leaderboards from random FakeFacebook friends, cloned as BasePlayer with a random
 * score from 5 to 999. The global board has 5 to 34 players. The tournament board always has 99,
 * with FacebookId cleared and rank set by list position, not by score.
 */
using System.Collections.Generic;
using BoardKings.Player;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public class MockLeaderboardGenerator
	{
		public static List<BasePlayer> GetGlobalLeaderboard()
		{
			int randomFriendsCount = Random.Range(5, 35);
			List<BasePlayer> result = new List<BasePlayer>(randomFriendsCount);
			for (int i = 0; i < randomFriendsCount; i++)
			{
				result.Add(GetRandomFacebookPlayer(i));
			}
			return result;
		}
		
		public static List<LeaderboardPlayer> GetTournamentLeaderboard()
		{
			int randomFriendsCount = 99;
			List<LeaderboardPlayer> result = new List<LeaderboardPlayer>(randomFriendsCount);
			for (int i = 1; i <= randomFriendsCount; i++)
			{
				BasePlayer player = GetRandomFacebookPlayer(i);
				player.FacebookId = string.Empty;
				LeaderboardPlayer leaderboardPlayer = new LeaderboardPlayer(player, player.Score, i);
				result.Add(leaderboardPlayer);
			}
			return result;
		}

		private static BasePlayer GetRandomFacebookPlayer(int index)
		{
			BasePlayer result = FakeFacebook.Friends.GetRandom().CloneAsBasePlayer();
			result.Score = Random.Range(5, 1000);
			// The suffix tells apart friends drawn more than once.
			result.Name = result.Name + "~" + index;
			return result;
		}
	}
}
