using UnityEngine;

namespace BoardKings.Layouts.Definitions {
    /// <summary>
    /// Component that defines a Board in its canonical form. Stores a line to the model gameobject,
    /// and the main board renderer of the gameobject.
    /// Renderers are fetched trough via a dedicated editor window
    /// </summary>
    public class DefinitionBoard : MonoBehaviour
    {
        /// <summary>
        /// The board model object; Ren is its main renderer.
        /// </summary>
        public GameObject          _boardModel;
        public Renderer            Ren;
    }
}
