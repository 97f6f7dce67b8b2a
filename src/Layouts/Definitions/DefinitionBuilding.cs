using UnityEngine;

namespace BoardKings.Layouts.Definitions {
    /// <summary>
    /// Definition of building component
    /// </summary>
    public class DefinitionBuilding : MonoBehaviour {

    
        /// <summary>
        /// Identifier of this building in the layout.
        /// </summary>
        public int      Id;
    }
}
