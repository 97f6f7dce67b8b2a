/*
 * Serializable pair of a model Transform and a Vector3 offset.
 */
using UnityEngine;

namespace BoardKings.Board.Data {
    [System.Serializable]
    public class BoardSizeViewConfigData {
        public Vector3 ModelOffset;
        public Transform BoardSizeModel;
    }
}
