/*
 * Landmark state and actions: buying, placing, removing and reward collection return promises,
 * while the cap, next-cap score, revert price and feature flags are read as properties. Placing
 * and removing name a building by byte index, from 0 to 255. Initialize has two overloads, one
 * taking owned ids with settings and one taking cap, next-cap score and own board data.
 */
using RSG;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Economy;
using BoardKings.LoginSettings;


namespace BoardKings.Landmarks
{
    public interface ILandmarkService
    {
        ICollection<Landmark> Landmarks { get; }
        BKResource RevertPrice { get; }
        byte LandmarksCap { get; }
        int? NextLandmarksCapScore { get; }
        IPromise BuyLandmark(int landmarkId);
        IPromise RemoveLandmark(int landmarkId, byte buildingIndex, Analytics.Events.Landmarks.BKAnalyticsLandmarkRemoveTriggerType removeTrigger);
        IPromise PlaceLandmark(int landmarkId, byte buildingIndex);
        IPromise CollectLandmarkReward(int landmarkId);
        Landmark GetLandmarkData(int landmarkId);
        void Initialize(IList<int> ownedLandmarkIds, LandmarkSettings landmarkSettings);
        void Initialize(byte? cap, int? nextCapScore, BoardData ownBoardData);
        bool IsLandmarksFeatureLock { get; }
        bool IsLandmarksFeatureCapReached { get; }
        bool IsLandmarksBarOpen { get; }
        int NumberOfOwnedLandmarks { get; }

    }
}
