/*
 * Supplies player identities for the mock server: random friends given fresh GUID ids, mingle
 * players with random cash and keys, and bots taken in turn from a fixed list.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Player;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public static class MockRandomPlayerGenerator
	{
		private static readonly List<BasePlayer> Bots = new List<BasePlayer>
		{
			new BasePlayer
			{
				Avatar = 13,
				Name = "Robin A",
				ImageId = "17M",
			},
			new BasePlayer
			{
				Avatar = 6,
				Name = "Casey D",
				ImageId = "10M",
			},
			new BasePlayer
			{
				Avatar = 7,
				Name = "Jordan F",
				ImageId = "14F",
			},
			new BasePlayer
			{
				Avatar = 15,
				Name = "Morgan H",
				ImageId = "12M",
			},
			new BasePlayer
			{
				Avatar = 3,
				Name = "Taylor K",
				ImageId = "16M",
			}
		};

		/// <summary>
		/// Shared across GenerateBots calls, so the bot rotation resumes where the previous call
		/// stopped.
		/// </summary>
		private static int _randomPlayerIndex = 0;

		public static BasePlayer GenerateBasePlayer()
		{
			return FakeFacebook.Friends.GetRandom();
		}
		
		public static BasePlayer GenerateRandomBasePlayer()
		{
			var facebookUser = Guid.NewGuid().ToString();

			var basePlayer = GenerateBasePlayer();

			// The GUID is set on the result of CloneAsBasePlayer, not on the entry picked from
			// FakeFacebook.Friends.
			basePlayer = basePlayer.CloneAsBasePlayer();
			basePlayer.PublicPlayerId = facebookUser;
			return basePlayer;
		}

		public static MinglePlayer GenerateMinglePlayer()
		{
			var basePlayer = GenerateRandomBasePlayer();

			// Integer Random.Range excludes the upper bound, giving cash 0 to 9999 and keys 0 to
			// 49.
			var resource = new BKResource
			{
				Cash = UnityEngine.Random.Range(0,10000),
				Keys = UnityEngine.Random.Range(0,50),
			};

			var minglePlayer = new MinglePlayer(basePlayer, resource);
			return minglePlayer;
		}
		
		public static List<BasePlayer> GenerateBots(int count)
		{
			var bots = new List<BasePlayer>();
			for (int i = 0; i < count; i++)
			{

				var bot = Bots[_randomPlayerIndex].CloneAsBasePlayer();
				bots.Add(bot);
				// Wraps with modulo: with 5 bots and the index at 3, GenerateBots(4) returns bots
				// 3, 4, 0 and 1 and leaves the index at 2.
				_randomPlayerIndex = (_randomPlayerIndex + 1) % Bots.Count;
			}

			return bots;
		}
	}
}
