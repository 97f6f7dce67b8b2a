// Stand-in for Mobile Touch Camera (BitBenderGames): the touch input component; there are no touches, so no gesture event is raised.
using System;
using UnityEngine;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
        public event Action<Vector3> OnDragStart;
        public event Action<Vector3> OnDragUpdate;
        public event Action<float> OnPinchStart;
        public event Action<float> OnPinchUpdate;
        public event Action<Vector2> OnMultiTouchPanStart;
        public event Action<Vector2> OnMultiTouchPanUpdate;
        public event Action OnMultiTouchTurnStart;
        public event Action<float> OnMultiTouchTurnUpdate;
    }
}
