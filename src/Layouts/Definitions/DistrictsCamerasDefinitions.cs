using UnityEngine;
using System;

namespace BoardKings.Layouts.Definitions {
    /// <summary>
    /// Serializable data structure that interlop the canonical data found in some other components
    /// into the data structure acessible for the current layout
    /// Contders ( stores ) all camera definition components for all possible districts.
    /// </summary>
    [Serializable]
    public class DistrictsCamerasDefinitions {
        /// <summary>
        /// One camera pose per dependency district; any may be null if its camera was missing at
        /// conversion.
        /// </summary>
        public CameraDefinition Piggy;
        public CameraDefinition Police;
        public CameraDefinition Train;
        public CameraDefinition TownHall;
    }
}
