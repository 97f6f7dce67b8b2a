// The program's start: plays the engine's part and no more. It tells the engine stand-in which root
// objects each scene holds (the scene files are not in the repository), loads the preloader scene and
// runs frames until the game quits. A new player's answer to "how to log in" comes from the command
// line (Device or Facebook) and is given as the session button does. When the startup sequence completes,
// the player that the game server gave is printed from the models; --until-started then quits.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BoardKings.Automation;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game;
using BoardKings.Game.Configuration;
using BoardKings.GameCamera;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.UICanvas;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.Path;
using BoardKings.Player;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Preloader;
using BoardKings.Preloader.UI;
using BoardKings.Utils.DebugConsole;
using MideRel.Configuration.Concrete;
using StaticFiles;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils.GUI;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle;

namespace Start
{
	public static class Program
	{
		public const string PRELOADER_SCENE = "preloader_scene";
		public const string MAIN_SCENE = "main_scene";

		public static int Main(string[] args)
		{
			var answer = args.Length > 0 && !args[0].StartsWith("--") ? (BKSessionType?)Enum.Parse<BKSessionType>(args[0], true) : null;
			var untilStarted = args.Contains("--until-started");
			RegisterScenes();
			using var staticFiles = StartStaticFilesServer();
			// The engine keeps its frames to the clock.
			EngineHost.Paced = true;
			SceneManager.LoadScene(PRELOADER_SCENE);
			var answered = false;
			MVCSContext game = null;
			var started = false;
			EngineHost.Run(() =>
			{
				if (!answered && answer.HasValue && SceneManager.GetActiveScene().name == PRELOADER_SCENE)
				{
					var view = UnityEngine.Object.FindObjectOfType<PreloaderUIView>();
					answered = view != null && AnswerSessionQuestion(view, answer.Value);
				}
				if (game == null && (game = GameContext()) != null)
				{
					var context = game;
					context.injectionBinder.GetInstance<StartupSequenceCompleteSignal>().AddOnce(() =>
					{
						started = true;
						Console.WriteLine(DescribeStartup(context));
					});
				}
				return untilStarted && started;
			}, int.MaxValue);
			return started || !untilStarted ? 0 : 1;
		}

		/// <summary>The game's context, once the main scene's root has made it.</summary>
		public static MVCSContext GameContext()
		{
			var root = UnityEngine.Object.FindObjectOfType<BKGameRoot>();
			return root != null ? root.context as MVCSContext : null;
		}

		/// <summary>
		/// The startup sequence's commands up to the one that completes it (each runs when the one
		/// before it is released), and the logged-in player as the game's models hold it.
		/// </summary>
		public static string DescribeStartup(MVCSContext game)
		{
			var commands = ((object[])game.commandBinder.GetBinding<StartSignal>().value).Cast<Type>().Select(t => t.Name).ToList();
			var steps = string.Join(" > ", commands.Take(commands.IndexOf(nameof(StartupSequenceCompleteCommand)) + 1));
			var player = game.injectionBinder.GetInstance<IPlayerModel>();
			var resources = game.injectionBinder.GetInstance<IResourcesModel>();
			var board = game.injectionBinder.GetInstance<IBoardModel>();
			return $"Startup sequence: {steps}\n" +
				$"Startup sequence complete: player {player.Name} ({player.PublicPlayerId}), board level {board.BoardLevel}, " +
				$"score {player.Score}, keys {resources.Keys}, energy {resources.Energy}, gems {resources.PremiumCurrency}, " +
				$"board {board.LayoutId} with {board.PathTileCount} tiles, tutorial {player.IsOnTutorial}";
		}

		/// <summary>The file host that the configuration names, serving the files that ship with the game.</summary>
		public static StaticFilesServer StartStaticFilesServer()
		{
			var configuration = new ConfigurationManager().GetConfiguration<StaticFilesServerConfiguration>();
			return new StaticFilesServer(configuration.RepositoryUrl, Path.Combine(AppContext.BaseDirectory, "StaticFiles"));
		}

		/// <summary>Gives the player's choice as the session button does, once the view asks for it.</summary>
		public static bool AnswerSessionQuestion(PreloaderUIView view, BKSessionType sessionType)
		{
			var container = typeof(PreloaderUIView).GetField("_loginControlsContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view) as GameObject;
			if (container == null || !container.activeSelf)
				return false;
			view.SelectSessionType(sessionType);
			return true;
		}

		public static void RegisterScenes()
		{
			EngineHost.RegisterScene(PRELOADER_SCENE, () => BuildScene("Preloader", typeof(BKPreloaderBootstrap),
				typeof(PreloaderUIView), typeof(LoadingTipsView), typeof(CanvasScreenManager)));
			EngineHost.RegisterScene(MAIN_SCENE, () => BuildScene("Game", typeof(BKGameRoot),
				typeof(RootCamera), typeof(MainUICanvas), typeof(OverlayManager), typeof(PathTileStackManager),
				typeof(CanvasScreenManager), typeof(DebugConsoleCanvas), typeof(BuildingPhotoBoothService),
				typeof(AvatarInfoPanelManager), typeof(ApplicationLifecycleNotifier), typeof(BKTestingAutomationConnector),
				typeof(PopupManagerView)));
		}

		/// <summary>
		/// A root holding the context view, with one child a scene component. The scene's layout is not
		/// in the repository: each of the engine's own objects that a component refers to is a blank
		/// placeholder child.
		/// </summary>
		static void BuildScene(string rootName, Type contextView, params Type[] components)
		{
			var root = new GameObject(rootName);
			root.SetActive(false);
			foreach (var type in components)
			{
				var child = new GameObject(type.Name);
				child.transform.SetParent(root.transform);
				var component = child.AddComponent(type);
				EngineHost.AddPlaceholders(component);
				if (component is OverlayManager) AddOverlays(component);
			}
			root.AddComponent(contextView);
			root.SetActive(true);
		}

		/// <summary>The overlay manager's screen blockers (transparent, opaque, invisible): each a hidden child that shows and hides at once.</summary>
		static void AddOverlays(Component manager)
		{
			foreach (var name in new[] { "_transparent", "_opaque", "_invisible" })
			{
				var overlay = new GameObject(name);
				overlay.SetActive(false);
				overlay.transform.SetParent(manager.transform);
				typeof(OverlayManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, overlay.AddComponent<ImmediateOverlay>());
			}
		}
	}
}
