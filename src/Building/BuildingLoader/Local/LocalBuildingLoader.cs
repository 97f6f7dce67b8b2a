/*
 * Loads buildings from Unity Resources and uses the game configuration to decide which buildings
 * exist. Availability looks the building up in one of three configuration tables, chosen by
 * whether its type is a dependency, special or regular building. It then compares the configured
 * level count with the requested level. LoadBuilding builds a resource name from the one-based id,
 * the configured grid cell count and the level, then loads and instantiates that prefab and wraps
 * the instance so its quest offset is computed. PreloadBuilding loads nothing; it only resolves or
 * rejects according to availability.
 */
using System.Collections.Generic;
using BoardKings.Game.Configuration;
using MideRel.Logs;
using RSG;
using BoardKings.Utils.RSGPromiseExtensions;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.Local 
{
    public class LocalBuildingLoader : IBuildingLoader
    {
        #region Constants

        private const string ERROR_NOT_REGULAR_BUILDING_TEMPLATE = "Not a regular building: {0}";
        private const string ERROR_RESOURCE_NOT_FOUND_TEMPLATE = "Resource not found: {0}";

        #endregion

        #region Dependencies

        private readonly BoardKingsConfiguration _mainConfiguration;
        private readonly IJellyLogger _logger;

        #endregion

        public LocalBuildingLoader(BoardKingsConfiguration mainConfiguration, IJellyLogger logger)
        {
            _mainConfiguration = mainConfiguration;
            // A null logger is replaced by JalsaVio.InternalLogger, which is used for error
            // logging in LoadBuilding.
            _logger = logger ?? JalsaVio.InternalLogger;
        }

        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            // An unknown building id has no configuration entry and is reported as Never.
            byte buildingId = BoardKingsConfiguration.GetZeroBasedBuildingId(buildingData.Type, 
                buildingData.SkinVariation);
            BuildingConfigurationData buildingConfiguration = GetBuildingConfigurationOrNull(buildingId, 
                buildingData.Type);

            // A requested level above the configured count is unavailable: with Levels 5, level 5
            // is Immediately and level 6 is Never. This loader never answers Later.
            if (buildingConfiguration == null || buildingConfiguration.Levels < buildingData.Level)
            {
                return BuildingAvailabilityType.Never;
            }
            return BuildingAvailabilityType.Immediately;
        }

        public void PreloadAll()
        {
            // loading local resources is instant so preloading isn't needed
        }

        public IPromise PreloadBuilding(BuildingData buildingData)
        {
            Promise promise = new Promise();
            // The promise is settled before it is returned; nothing is loaded here because
            // LoadBuilding reads the resource directly each time.
            bool buildingExistsLocally = GetBuildingAvailability(buildingData) != BuildingAvailabilityType.Never;

            if (buildingExistsLocally)
            {
                promise.Resolve();
            }
            else
            {
                promise.RejectWithGenericException(string.Format("Will not provide {0}", buildingData.GetDataString()));
            }

            return promise;
        }

        public IPromise<ILoadedBuilding> LoadBuilding(BuildingData buildingData)
        {
            Promise<ILoadedBuilding> promise = new Promise<ILoadedBuilding>();
            
            // Level 0 or an Empty type yields the shared EmptyLoadedBuilding.Default with no
            // configuration lookup and no resource load.
            if (buildingData.Level == 0 || buildingData.Type == BuildingType.Empty)
            {
                promise.Resolve(EmptyLoadedBuilding.Default);
                return promise;
            }

            // GetResourceBuildingName throws when the configuration entry is missing, so that case
            // leaves LoadBuilding as an exception instead of a rejected promise.
            string buildingName = GetResourceBuildingName(buildingData);
            string resourcePath = BuildingUtils.GetBuildingResourcePath(buildingName);
            GameObject buildingObject = Resources.Load<GameObject>(resourcePath);
            // Resources.Load returns null for a missing path; the failure is logged as an error
            // and also passed to the caller as a rejection.
            if (buildingObject == null)
            {
                string message = string.Format(ERROR_RESOURCE_NOT_FOUND_TEMPLATE, buildingName);
                _logger.Log(message, LogLevelType.Error);
                promise.RejectWithGenericException(message);
                return promise;
            }
            GameObject buildingGameObject = Object.Instantiate(buildingObject);
            // The wrapper measures the quest offset from this fresh instance in its constructor.
            OffsetGeneratingLoadedBuilding loadedBuilding = new OffsetGeneratingLoadedBuilding(buildingGameObject);
            promise.Resolve(loadedBuilding);

            return promise;
        }

        private string GetResourceBuildingName(BuildingData buildingData)
        {
            // The one-based id goes into the resource name while the zero-based one indexes the
            // configuration list. Example: one-based id 3, GridCellCount 2 and level 4 on a
            // regular type give W01_B03_T2_LV04.
            byte buildingId = BoardKingsConfiguration.GetOneBasedBuildingId(buildingData.Type, 
                buildingData.SkinVariation);
            byte configurationBuildingId = BoardKingsConfiguration.GetZeroBasedBuildingId(buildingData.Type, 
                buildingData.SkinVariation);
            BuildingConfigurationData buildingConfiguration = GetBuildingConfiguration(configurationBuildingId, 
                buildingData.Type);

            string buildingNameFormat = GetBuildingResourceFormat(buildingData.Type);
            string buildingName = string.Format(buildingNameFormat, buildingId, buildingConfiguration.GridCellCount, 
                buildingData.Level);
            return buildingName;
        }

        private string GetBuildingResourceFormat(BuildingType buildingType)
        {
            // Dependency is tested before special, so a type matching both gets the D prefix. The
            // {0:00} and {2:00} specifiers pad to two digits: 7 becomes 07 and 12 stays 12.
            if (buildingType.IsDependency())
            {
                return "W01_D{0:00}_T{1}_LV{2:00}";
            }
            if (buildingType.IsSpecial())
            {
                return "W01_S{0:00}_T{1}_LV{2:00}";
            }
            return "W01_B{0:00}_T{1}_LV{2:00}";
        }

        private BuildingConfigurationData GetBuildingConfigurationOrNull(byte buildingId, BuildingType buildingType)
        {
            Dictionary<int, List<BuildingConfigurationData>> configurationsByBuildingType;

            if (buildingType.IsDependency())
            {
                configurationsByBuildingType = _mainConfiguration.DependencyConfiguration;
            }
            else if (buildingType.IsSpecial())
            {
                configurationsByBuildingType = _mainConfiguration.SpecialConfiguration;
            }
            else
            {
                configurationsByBuildingType = _mainConfiguration.BuildingConfiguration;
            }

            // Only the list stored under key 0 is read, and buildingId indexes into it. An id at
            // or past its Count gives null; for example, 4 entries and id 4 give null.
            List<BuildingConfigurationData> skins = configurationsByBuildingType[0];
            if (configurationsByBuildingType == null || buildingId >= skins.Count)
            {
                return null;
            }

            BuildingConfigurationData configurationData = skins[buildingId];
            return configurationData;
        }

        private BuildingConfigurationData GetBuildingConfiguration(byte buildingId, BuildingType buildingType)
        {
            // Turns the null from GetBuildingConfigurationOrNull into an exception carrying the
            // type and id.
            BuildingConfigurationData buildingConfiguration = GetBuildingConfigurationOrNull(buildingId, buildingType);
            if (buildingConfiguration == null)
            {
                string exceptionMessage = string.Format("Cannot load building configuration of type {0}, " +
                    "building Id {1}", buildingType, buildingId);
                throw new System.Exception(exceptionMessage);
            }

            return buildingConfiguration;
        }
    }
}
