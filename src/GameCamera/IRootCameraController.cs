/*
 * Extends ICameraTransitioner with the main, 3D-effects and main UI cameras, plus helpers for
 * canvas-to-world placement and aspect ratio. ReparentCamera moves the camera under another
 * Transform, and ResetCameraParent is its counterpart.
 */
using UnityEngine;

namespace BoardKings.GameCamera
{
    public interface IRootCameraController : ICameraTransitioner
    {
        Camera MainCamera { get; }
        Camera Camera3DEffects { get; }
        Camera MainUICamera { get; }
        float DefaultEffectDistance { get; }
        float MaxCameraNoScaleRatio { get; }

        Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera);

        float GetCameraAspectRatio();

        void ReparentCamera(Transform newParent);
        void ResetCameraParent();
    }
}
