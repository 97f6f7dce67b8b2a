/*
 * Loads landmark buildings by id: Initialize supplies configuration, logging and landmark
 * settings, availability is checked per id, loading yields a promise, and Reset is provided.
 */
using BoardKings.Logs;
using BoardKings.LoginSettings;
using MideRel.Configuration.Interfaces;
using RSG;

namespace BoardKings.Building.BuildingLoader
{
    public interface ILandmarkLoader
    {
        void Initialize(IConfigurationManager configurationManager, IBKLoggingService BKLoggingService, LandmarkSettings settings);

        bool LandmarkAvailable(int landmarkId);
        IPromise<ILoadedBuilding> LoadLandmark(int landmarkId);

        void Reset();
    }
}
