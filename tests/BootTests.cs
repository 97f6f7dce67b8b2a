using System.IO;
using System.Net;
using System.Net.Sockets;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Player;
using BoardKings.Preloader.UI;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		// Boots as the start does, a new device player against the mock server, until the startup sequence completes.
		[Fact]
		public void StartupSequenceCompletesWithTheMockServersPlayer()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("boot-test").FullName;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			EngineHost.AddResource("Configuration/StaticFilesServerConfiguration", new TextAsset(
				$"{{ \"RepositoryUrl\": \"http://localhost:{port}/static/\", \"PreLoginFileName\": \"prelogin.json\" }}"));
			Start.Program.RegisterScenes();
			using var staticFiles = Start.Program.StartStaticFilesServer();
			SceneManager.LoadScene(Start.Program.PRELOADER_SCENE);

			var answered = false;
			var started = false;
			MVCSContext game = null;
			EngineHost.Run(() =>
			{
				var view = Object.FindObjectOfType<PreloaderUIView>();
				answered = answered || view != null && Start.Program.AnswerSessionQuestion(view, BKSessionType.Device);
				if (game == null && (game = Start.Program.GameContext()) != null)
					game.injectionBinder.GetInstance<StartupSequenceCompleteSignal>().AddOnce(() => started = true);
				return started;
			}, 100000);

			Assert.True(started, "the startup sequence did not complete");
			var player = game.injectionBinder.GetInstance<IPlayerModel>();
			var resources = game.injectionBinder.GetInstance<IResourcesModel>();
			var board = game.injectionBinder.GetInstance<IBoardModel>();
			Assert.Equal("default tester", player.PublicPlayerId);
			Assert.Equal(200, resources.Keys);
			Assert.Equal(50, resources.Energy);
			Assert.Equal(2000, resources.PremiumCurrency);
			Assert.Equal(1, board.BoardLevel);
			Assert.Equal("20TilesSquare", board.LayoutId);
			Assert.Equal(20, board.PathTileCount);
		}
	}
}
