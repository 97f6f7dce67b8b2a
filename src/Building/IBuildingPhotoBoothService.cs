/*
 * Produces sprites of landmarks by id or of buildings, optionally for rebuilding, as promises.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Building
{
    public interface IBuildingPhotoBoothService
    {
        IPromise<Sprite> GetSpriteForLandmark(int landmarkId);

        IPromise<Sprite> GetSpriteForBuilding(BuildingData buildingData, bool isRebuilding = false);
    }
}
