/*
 * Holds one district's name, colors and mission list, and trims that list down to a maximum size.
 * CountAndRemoveExcessMissions first records the untrimmed total and the done count. It then
 * removes missions in two passes. The first pass removes Locked missions from the front while
 * fewer than five are done, and Done missions once five or more are done. The second pass removes
 * Available missions from the back if the list is still too long. OrderMissionsInDistrict sorts by
 * tile index, so calling it first makes "front" and "back" mean the lowest and highest tiles.
 */
using BoardKings.Timing.Timer;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Path.Data;
using BoardKings.Player;
using RSG;

namespace BoardKings.MissionPanel
{
    public class DistrictData
    {
        private const int NUMBER_OF_MIN_DONE_QUESTS_BEFORE_CUTTING = 5;

        public string DistrictName;
        public List<MissionData> MissionsData;

        public Color DarkColor;
        public Color LightColor;

        public DistrictData()
        {
            MissionsData = new List<MissionData>();
        }

        public int TotalMissions { get; private set; }

        /// <summary>
        /// Null until a count has run, and reset to null by ClearMissionData, so readers must treat
        /// null as "not counted yet".
        /// </summary>
        public int? DoneMissions { get; private set; }

        public void ClearMissionData()
        {
            MissionsData.Clear();
            DoneMissions = null;
        }

        public void OrderMissionsInDistrict()
        {
            MissionsData = MissionsData.OrderBy(mission => mission.TileIndex).ToList();
        }

        public void CountAndRemoveExcessMissions(int maxNumberOfMissions)
        {
            // TotalMissions keeps the count from before trimming. For example, with 12 missions, a
            // maximum of 8 and 3 done, up to 4 Locked missions are cut from the front. If only 2
            // Locked missions exist, 10 remain, and the second pass cuts 2 Available missions from
            // the end.
            TotalMissions = MissionsData.Count;
            CountDoneMissions();
            if (TotalMissions <= maxNumberOfMissions)
            {
                return;
            }

            int numberToCut = TotalMissions - maxNumberOfMissions;
            if (DoneMissions < NUMBER_OF_MIN_DONE_QUESTS_BEFORE_CUTTING)
            {
                CutExcessMissions(numberToCut, QuestState.Locked);
            }
            else
            {
                CutExcessMissions(numberToCut, QuestState.Done);
            }

            // Recomputed from the real list size, because the first pass stops early when it runs
            // out of missions in the chosen state.
            numberToCut = MissionsData.Count - maxNumberOfMissions;
            if (numberToCut > 0)
            {
                CutExcessMissions(numberToCut, QuestState.Available, true);
            }
        }

        private void CountDoneMissions()
        {
            int doneMissionsCount = 0;
            for (int i = 0; i < MissionsData.Count; i++)
            {
                if (MissionsData[i].UpgradeData != null && MissionsData[i].UpgradeData.State == QuestState.Done)
                {
                    doneMissionsCount++;
                }
            }

            DoneMissions = doneMissionsCount;
        }

        private void CutExcessMissions(int numberToCut, QuestState stateToCut, bool fromEnd = false)
        {
            for (int i = 0; i < numberToCut; i++)
            {
                MissionData missionToRemove = GetMissionOfType(stateToCut, fromEnd);
                // No mission in that state remains, so the remaining cuts are abandoned rather
                // than looping on null.
                if (missionToRemove == null)
                {
                    break;
                }

                MissionsData.Remove(missionToRemove);
            }
        }

        private MissionData GetMissionOfType(QuestState stateToCut, bool fromEnd)
        {
            int missionsCount = MissionsData.Count;
            for (int i = 0; i < missionsCount; i++)
            {
                // With fromEnd set, i = 0 maps to the last index, so the search runs from the
                // highest tile down.
                int index = fromEnd ? missionsCount - i - 1 : i;
                MissionData data = MissionsData[index];
                // Missions without UpgradeData never match, so they are neither counted as done
                // nor ever removed.
                if (data.UpgradeData != null && data.UpgradeData.State == stateToCut)
                {
                    return data;
                }
            }

            return null;
        }
    }
}
