using System;
using System.Linq;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game.StartupSequence;
using BoardKings.Player;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		// Boots as the start does, a new device player against the mock server, until the startup sequence completes.
		[Fact]
		public void StartupSequenceCompletesWithTheMockServersPlayer()
		{
			var game = GameHarness.Boot();

			var player = game.Get<IPlayerModel>();
			var resources = game.Get<IResourcesModel>();
			var board = game.Get<IBoardModel>();
			Assert.Equal("default tester", player.PublicPlayerId);
			Assert.Equal(200, resources.Keys);
			Assert.Equal(50, resources.Energy);
			Assert.Equal(2000, resources.PremiumCurrency);
			Assert.Equal(1, board.BoardLevel);
			Assert.Equal("20TilesSquare", board.LayoutId);
			Assert.Equal(20, board.PathTileCount);
		}

		// A second start on the same device logs the player that the mock server saved in again.
		[Fact]
		public void ASecondStartLogsTheSavedPlayerIn()
		{
			var first = GameHarness.Boot();
			var skins = first.Get<IBoardModel>().BoardData.Buildings.Select(b => b.SkinVariation).ToArray();

			var second = GameHarness.Boot(persistentDataPath: first.PersistentDataPath);

			Assert.Equal("default tester", second.Get<IPlayerModel>().PublicPlayerId);
			Assert.Equal(skins, second.Get<IBoardModel>().BoardData.Buildings.Select(b => b.SkinVariation).ToArray());
		}

		// Job 4: the post-login sequencer counts the item still running as pending until it is done.
		[Fact]
		public void ThePostLoginSequenceCountsTheRunningItemUntilDone()
		{
			var game = GameHarness.Boot();
			var sequencer = game.Get<IPostLoginSequencer>();
			var item = new SequenceItem();

			sequencer.AddToSequence(item);
			sequencer.RunSequence();

			Assert.True(item.Ran);
			Assert.Equal(1, sequencer.PendingSequenceItems);
			item.Finish();
			Assert.Equal(0, sequencer.PendingSequenceItems);
		}

		class SequenceItem : IPostLoginSequenceItem
		{
			public event Action Done;
			public bool Ran { get; private set; }
			public void Run() => Ran = true;
			public void Finish() => Done?.Invoke();
		}
	}
}
