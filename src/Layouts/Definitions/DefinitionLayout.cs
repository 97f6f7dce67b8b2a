using UnityEngine;

using BoardKings.Building;
using BoardKings.Path.Data;

namespace BoardKings.Layouts.Definitions {
    /// <summary>
    /// Script definition for static layout anchors.
    /// Most are defined by prefab recreation, for some we need the transform specification over all this anchors
    /// as separate gameobjects to which we can assign transfroms as needed.
    /// </summary>
	[System.Serializable]
    public class LayoutAnchors {
        /// <summary>
        /// Transforms placed in the layout; other code positions objects at these points.
        /// </summary>
        public Transform            TrainWarp;
        public Transform            CardPile;
        public Transform            DiceLand;
        public Transform            Mayor;
        public Transform            TownhallDoors;
        public Transform            PoliceChief;
        public Transform            PoliceDoors;
        public Transform            PiggybankBunny;
        public Transform            PiggyBankDoors;
        public Transform            TrainConductor;
        public Transform            TrainStationDoors;
        public DistrictsCamerasDefinitions    DistrictsCameras;
    }

    /// <summary>
    /// Definition layout component that stands as a layout representative. Gathers all necessary informaion form all the
    /// aparently in layout graphical elements of it
    /// </summary>
    public class DefinitionLayout : MonoBehaviour
    {
        public DefinitionTile[] Tiles;
        public DefinitionBuilding[] Buildings;
        public DefinitionGlue[] Glue;

        public LayoutAnchors Anchors;
    }
}
