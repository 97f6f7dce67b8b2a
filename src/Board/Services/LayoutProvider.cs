using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Game.Configuration;
using BoardKings.Layouts.Definitions;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using RSG;
using System;
using System.Linq;
using UnityEngine;

namespace BoardKings.Board.Services
{
	/// <summary>
	/// Chooses between a bundled layout and a downloaded one for each layout id, based on
	/// configured versions.
	/// </summary>
	public class LayoutProvider : ILayoutProvider
	{
		private const string LOGGER_PREFIX = "Layouts";
		private const string LAYOUT_PATH_FORMAT = "Layouts/{0}/LayoutConfig";
		private const string LAYOUT_LOCAL_ID_ERROR = "Could not find local layout id {0}";
		private const string LAYOUT_REMOTE_ID_ERROR = "Could not find remote layout id {0}";

		private LayoutLoader _layoutLoader = new LayoutLoader();

		private LayoutSettingsConfiguration _layoutConfiguration;
		private IJellyLogger _logger;

		[Inject] public IBKLoggingService BKLoggingService { get; private set; }
		[Inject] public IConfigurationManager ConfigurationManager { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

		public LayoutBundleData[] Layouts { get; private set; }
		public LayoutMap LayoutMap { get; private set; }

		[PostConstruct]
		public void PostConstruct()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
			// Bundles are unloaded when the context is destroyed.
			ContextBeingDestroyedSignal.AddOnce(_layoutLoader.Reset);
		}

		public void Initialize(LayoutMap layoutMap)
		{
			LayoutMap = layoutMap;

			_layoutConfiguration = ConfigurationManager.GetConfiguration<LayoutSettingsConfiguration>();

			// Setup bundle information from SO and asset bundle configuration, don't need to be included in Layout for each user  
			Layouts = _layoutConfiguration.RemoteLayouts;

			var assetBundleConfiguration = ConfigurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>();
			_layoutLoader.Initialize(assetBundleConfiguration.AssetBundleBaseUrl);
		}

		/// <summary>
		/// Returns null when there is no map, the id is unknown, or the id is the last entry in the
		/// map.
		/// </summary>
		public string GetNextLayout(string layoutId)
		{
			if(LayoutMap == null || LayoutMap.Layouts == null)
			{
				return null;
			}

			int currentLayoutIndex = LayoutMap.Layouts.FindIndex(layout => layout.Id == layoutId);
			int nextLayoutIndex = currentLayoutIndex + 1;

			if(nextLayoutIndex >= LayoutMap.Layouts.Count || currentLayoutIndex == -1)
			{
				return null;
			}

			return LayoutMap.Layouts[nextLayoutIndex].Id;
		}

		/// <summary>
		/// Gets the layout configuration for the board with the id provided
		/// </summary>
		/// <param name="layoutId">Board ID.</param>
		public IPromise<SO_LayoutConnections> GetLayout(string layoutId)
		{
			return GetLayoutPromise(layoutId);
		}

		/// <summary>
		/// Gets layout of the board that is currently being displayed 
		/// </summary>
		public IPromise<SO_LayoutConnections> GetCurrentBoardLayout()
		{
			return GetLayout(BoardModel.LayoutId);
		}

		/// <summary>
		/// Gets the local layout from local, resourced based on the layout id
		/// </summary>
		/// <param name="layoutId">Layout ID.</param>
		private SO_LayoutConnections GetLocalLayout(string layoutId)
		{
			var localLayout = Resources.Load<SO_LayoutConnections>(string.Format(LAYOUT_PATH_FORMAT, layoutId));
			if (localLayout == null) {
				_logger.Log (string.Format (LAYOUT_LOCAL_ID_ERROR, layoutId), LogLevelType.Error);
			}

			// On the tutorial board the layout is copied so the shared Resources asset is never
			// modified.
			if (PlayerModel.IsOnTutorial && layoutId == "Batel_01") 
			{ 
				// Pay attention to the instance of the prefab and ojects as we are changing referenced prefabs and components.
				// Also, we don't need to keep the instances on the project, as we are restoring the actual board configurations.

				// Creates and work on a prefab object based on a scriptable object instance, because the mutability.
				localLayout 		   = MonoBehaviour.Instantiate(localLayout);
				localLayout.Layout	   = MonoBehaviour.Instantiate(localLayout.Layout);
				localLayout.Layout.hideFlags = HideFlags.HideInHierarchy;

				// Replacing the building to be build from definition building to definitios dependency
				DefinitionBuilding[] buildings = localLayout.Layout.Buildings;
				// Replaces the building at array slot 3 with an incomplete dependency whose parts
				// are all unbuilt, and whose Id equals that slot.
				int index = 3;
				GameObject lastBuilding = buildings[index].gameObject;
				DefinitionDependency depBuilding = lastBuilding.AddComponent<DefinitionDependency>();

				depBuilding.Part_1 = depBuilding.Part_2 = depBuilding.Part_3 = false;
				depBuilding.Id = index;

				buildings[index] = depBuilding; 
			}
			return localLayout;
		}

		private IPromise<SO_LayoutConnections> GetLayoutPromise(string layoutId)
		{
			var remoteLayout = Layouts == null? null: Layouts.FirstOrDefault(layout => layout.Id == layoutId);
			var localLayout = _layoutConfiguration.LocalLayouts.FirstOrDefault(layout => layout.Id == layoutId);

			// If localLayout exists, the version of localLayout is higher/equal to the remoteLayout(if present), load from local
			var isRemoteNull = remoteLayout == null;
			var isLocalPresent = localLayout != null;
			// Local wins when there is no remote entry, or when the local version is at least the
			// remote one; for example, local 3 and remote 3 loads local, while local 2 and remote
			// 3 loads remote.
			var loadFromLocal = isRemoteNull && isLocalPresent || isLocalPresent && !(localLayout.Version < remoteLayout.Version);
			if(loadFromLocal)
			{
				// Resolves even if the load returned null; that case is only logged.
				return Promise<SO_LayoutConnections>.Resolved(GetLocalLayout(layoutId));
			}

			if(isRemoteNull)
			{
				string layoutMessage = string.Format(LAYOUT_REMOTE_ID_ERROR, layoutId);
				_logger.Log(layoutMessage, LogLevelType.Error);
				// Rejected when neither source has the id.
				return Promise<SO_LayoutConnections>.Rejected(new Exception(layoutMessage));
			}

			// load from remote server
			return _layoutLoader.GetLayoutPromise(remoteLayout);
		}
	}
}
