using UnityEngine;

namespace BoardKings.Layouts.Definitions {
    /// <summary>
    /// Definition of glue component.
    /// </summary>
    public class DefinitionGlue : MonoBehaviour {
        /// <summary>
        /// Name of the glue model used for this piece.
        /// </summary>
        public string ModelName;
    }
}
