/*
 * Starts eased camera transitions over processDuration as Unity coroutines, which callers can
 * yield on to wait for the end. The Main variants take only the target camera or only the source
 * camera.
 */
using UnityEngine;

namespace BoardKings.GameCamera
{
    public interface ICameraTransitioner
    {
        Coroutine Transition(AnimationCurve CurveEase, float processDuration, Camera fromCamera, Camera targetCamera);

        Coroutine TransitionMainTo(AnimationCurve CurveEase, float processDuration, Camera toCamera);

        Coroutine TransitionMainFrom(AnimationCurve CurveEase, float processDuration, Camera fromCamera);
    }
}
