using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BoardKings.Game;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Preloader.UI;
using StaticFiles;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and the game keep process-wide state: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Boots the game as the start does (preloader scene, the session answer, main scene, StartSignal) against the
	/// mock server, with its saved data in a folder of its own, and gives the game context's bindings.
	/// </summary>
	public sealed class GameHarness
	{
		static int _port;
		static StaticFilesServer _staticFiles;

		public MVCSContext Context { get; private set; }
		public string PersistentDataPath { get; private set; }

		/// <summary>
		/// Boots until the startup sequence completes (or the signal until is dispatched); a path that held a game before
		/// gives its saved player. Setup runs on the fresh engine before the start (e.g. resources that override the
		/// shipped configuration).
		/// </summary>
		public static GameHarness Boot(BKSessionType session = BKSessionType.Device, string persistentDataPath = null, Action setup = null,
			Type until = null)
		{
			until ??= typeof(StartupSequenceCompleteSignal);
			EngineHost.Reset();
			setup?.Invoke();
			// The mock server keeps its players in memory as well as in PlayerPrefs: a boot starts a new server process.
			typeof(MockServerPlayerData).GetField("_savedPlayers", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			var harness = new GameHarness { PersistentDataPath = persistentDataPath ?? Directory.CreateTempSubdirectory("game-test").FullName };
			EngineHost.PersistentDataPath = harness.PersistentDataPath;
			// The static files server listens on a free port of this machine, which the configuration then names.
			if (_staticFiles == null)
			{
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				_port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
			}
			EngineHost.AddResource("Configuration/StaticFilesServerConfiguration", new TextAsset(
				$"{{ \"RepositoryUrl\": \"http://localhost:{_port}/static/\", \"PreLoginFileName\": \"prelogin.json\" }}"));
			_staticFiles ??= Start.Program.StartStaticFilesServer();
			Start.Program.RegisterScenes();
			SceneManager.LoadScene(Start.Program.PRELOADER_SCENE);

			var answered = false;
			var started = false;
			EngineHost.Run(() =>
			{
				var view = UnityEngine.Object.FindObjectOfType<PreloaderUIView>();
				answered = answered || view != null && Start.Program.AnswerSessionQuestion(view, session);
				if (harness.Context == null && (harness.Context = Start.Program.GameContext()) != null)
					((Signal)harness.Context.injectionBinder.GetInstance(until)).AddOnce(() => started = true);
				return started;
			}, 100000);
			Assert.True(started, $"{until.Name} was not dispatched");
			return harness;
		}

		public T Get<T>() => Context.injectionBinder.GetInstance<T>();

		/// <summary>Runs frames until the condition holds; false if it never did.</summary>
		public bool RunUntil(Func<bool> until, int maxFrames = 10000) => EngineHost.Run(until, maxFrames);

		public void RunFrames(int frames) => EngineHost.Run(null, frames);
	}
}
