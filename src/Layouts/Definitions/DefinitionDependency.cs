using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Definition used for storing and showing a specific dependency in the level layout
    /// ( police, piggybanks, townhalls and train stations )
    /// </summary>
	public class DefinitionDependency : DefinitionBuilding {

        /// <summary>
        /// Each part flag starts as true.
        /// </summary>
        public bool Part_1     = true;
        public bool Part_2     = true;
        public bool Part_3     = true;
    }
}
