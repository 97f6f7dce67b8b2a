/*
 * Carries the quest marker offset measured for a loaded building.
 */
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingOffsetData
    {
        #region Public variables

        public Vector3 LocalQuestOffset;

        #endregion
    }
}
