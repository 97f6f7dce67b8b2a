/*
 * Remembers which buildings to preload: SmartResourceData holds the list, and
 * SmartResourcePreloader reads it from saved JSON, fills it from the board's unique buildings and
 * writes it back. The three calls share one field, and saving writes nothing until one of the
 * others has filled it with a non-empty list.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Game;
using MideRel.SaveManger;
using MideRel.Utils;

namespace BoardKings.Services
{
    [Serializable]
    public class SmartResourceData
    {

        public List<BuildingData> PreloadBuildings;

        public SmartResourceData()
        {
        }
    
        public bool IsEmpty()
        {
            return PreloadBuildings == null || PreloadBuildings.Count == 0;
        }
    }
    
    public class SmartResourcePreloader : ISmartResourcePreloader
    {
        // PLAYER PREFS KEYS
        private const string PLAYERPREFS_SMART_PRELOAD_DATA = "SmartPreloadData";

        private SmartResourceData _smartResourceData;

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        public SmartResourceData LoadSmartData()
        {
            // An empty saved string leaves the field as it was, so this can return null or data
            // set earlier.
            var save = LanviTor.Load(PLAYERPREFS_SMART_PRELOAD_DATA, string.Empty);

            if (!string.IsNullOrEmpty(save))
            {
                _smartResourceData = JsonUtil.Deserialize<SmartResourceData>(save);
            }

            return _smartResourceData;
        }

        public void SetSmartData()
        {
            if (_smartResourceData == null)
            {
                _smartResourceData = new SmartResourceData();
            }

            // A null or empty building list keeps whatever list was already held; otherwise the
            // value of UniqueBuildingsData is stored as is.
            List<BuildingData> buildingClasses = BoardModel.UniqueBuildingsData;

            if (buildingClasses != null && buildingClasses.Count > 0)
            {
                _smartResourceData.PreloadBuildings = BoardModel.UniqueBuildingsData;
            }
        }

        public void SaveSmartData()
        {
            // Saves nothing unless LoadSmartData or SetSmartData has set the data field, which may
            // still be null here.
            if (_smartResourceData == null || _smartResourceData.IsEmpty())
            {
                return;
            }

            // Writes only when serialization yields a non-empty string.
            var save = JsonUtil.Serialize(_smartResourceData);

            if (!string.IsNullOrEmpty(save))
            {
                LanviTor.SaveString(PLAYERPREFS_SMART_PRELOAD_DATA, save);
            }
        }


    }
}
