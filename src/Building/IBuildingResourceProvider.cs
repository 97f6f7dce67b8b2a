/*
 * Central source of building assets, with separate initialization calls before and after login. It
 * resolves next-level building data, loads buildings and landmarks as promises, reports
 * availability, preloads, and waits for immediate availability of a set of buildings within a
 * timeout, looking ahead 0 levels by default. Rubble and for-sale sign instances are handed out
 * and given back through the matching Return calls.
 */
using BoardKings.Building.BuildingLoader;
using RSG;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Building
{
    public interface IBuildingResourceProvider
    {
        void InitializePreLogin();

        void InitializePostLogin();

        bool TryGetNextLevelData(BuildingData buildingData, out BuildingData nextBuildingData);

        IPromise<ILoadedBuilding> GetLandmark(int landmarkId);

        IPromise<ILoadedBuilding> GetBuilding(BuildingData buildingData);

        BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData);

        void PreloadBuildings();

        IPromise WaitForBuildingImmediateAvailability(IEnumerable<BuildingData> buildingDataCollection,
            float timeoutDuration,
            int levelLookAhead = 0);

        PoolableRubbleModel GetRubble(BuildingData buildingData);

        BuildingOffsetData GetForSaleSignOffset();

        void ReturnRubble(BuildingData buildingData, PoolableRubbleModel rubbleInstance);

        ForSaleSignController GetForSaleSign();

        GameObject GetTakeBackAnimation();

        void ReturnForSaleSign(ForSaleSignController instance);
    }
}
