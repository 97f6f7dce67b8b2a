/*
 * Serializable data carriers with no logic: an id, plus the arrays and start theme value below.
 * Array lengths are not checked against each other here.
 */
using UnityEngine;

using BoardKings.Building;
using BoardKings.Path.Data;

namespace BoardKings.Layouts.Tool {
    [System.Serializable]
    public class LayoutDefinitionServer {
        public string id;
        public LayoutDefinitionServerData Data;
    }

    [System.Serializable]
    public class LayoutDefinitionServerData {
        public int[]              TileToBuildingMap;
        public BuildingType[]     BuildingsTypes;
        public DistrictType[]     TileToDistrictMap;
        public int[]              BuildingsLevels;
        public bool[]             BuildingsBroken;
        public bool[]             BuildingsOccupy;
        public int                StartTheme;
    }
}
