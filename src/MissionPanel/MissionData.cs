/*
 * Adds board placement (tile, building, district) and sprite, profile picture and timer handles to
 * a basic mission.
 */
using BoardKings.Player.Profile;
using BoardKings.Timing.Timer;
using RSG;
using UnityEngine;
using BoardKings.Economy;
using BoardKings.Building;
using BoardKings.Path.Data;

namespace BoardKings.MissionPanel
{
    public class MissionData : BasicMissionData
    {
        /// <summary>
        /// The sort key used by DistrictData.OrderMissionsInDistrict.
        /// </summary>
        public int TileIndex;

        public BuildingData BuildingData;

        public DistrictType DistrictType;

        public IPromise<Sprite> BuildingSpritePromise;
        public IProfilePictureLoader ProfilePictureLoader;
        public ITimerRunner TimeRunner;
    }
}
