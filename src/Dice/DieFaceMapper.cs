/*
 * Stores an Euler rotation for each face 1 to 6 and returns it as a quaternion, optionally with
 * negated angles; SetupFaceOffset combines the reversed recorded face with the target face.
 */
using UnityEngine;

namespace BoardKings.Dice
{
    public class DieFaceMapper : MonoBehaviour
    {
        [SerializeField] private Vector3 _face1;
        [SerializeField] private Vector3 _face2;
        [SerializeField] private Vector3 _face3;
        [SerializeField] private Vector3 _face4;
        [SerializeField] private Vector3 _face5;
        [SerializeField] private Vector3 _face6;

        public Quaternion GetFaceOffset(int dieFace, bool reverse = false)
        {
            // Faces outside 1 to 6 keep the zero vector, so they produce the identity rotation.
            Vector3 rotVector = Vector3.zero;
            switch (dieFace)
            {
                case 1:
                    rotVector = _face1;
                    break;
                case 2:
                    rotVector = _face2;
                    break;
                case 3:
                    rotVector = _face3;
                    break;
                case 4:
                    rotVector = _face4;
                    break;
                case 5:
                    rotVector = _face5;
                    break;
                case 6:
                    rotVector = _face6;
                    break;
            }

            // Reverse negates all three angles; for example, (90, 0, 0) becomes (-90, 0, 0).
            return Quaternion.Euler((reverse ? -1 : 1) * rotVector);
        }
    }
}
