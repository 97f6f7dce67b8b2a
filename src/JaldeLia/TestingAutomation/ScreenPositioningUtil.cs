/*
 * Finds where a GameObject sits on screen, in pixels, for test automation. FindScreenPosition
 * tries three lookups in order and keeps the first non-null result. First it checks a
 * RectTransform under a Screen Space Overlay canvas, then a RectTransform under a canvas with a
 * world camera, then the object's Transform as seen by any scene camera. Null means no lookup
 * placed the object in view.
 */
using UnityEngine;

namespace JaldeLia.TestingAutomation
{
    public static class ScreenPositioningUtil
    {
        public static Vector2? FindScreenPosition(GameObject target)
        {
            Vector2? screenPosition = null;

            // Overlay is checked first because an overlay canvas's RectTransform position is
            // already in screen pixels, and such a canvas has no camera to project with.
            screenPosition = CheckIfOverlay(target);

            if (screenPosition == null)
            {
                screenPosition = FindScreenPositionFromRectTransfrom(target);
            }
            
            if (screenPosition == null)
            {
                screenPosition = FindScreenPositionFromTransform(target);
            }

            return screenPosition;
        }

        public static Vector2? FindScreenPositionFromTransform(GameObject target)
        {
            // FindObjectsOfType returns cameras in no guaranteed order; if several cameras see the
            // object, the first match wins.
            var allCameras = Object.FindObjectsOfType<Camera>();
            var transform = target.GetComponent<Transform>();
            if (allCameras == null || transform == null)
            {
                return null;
            }
            foreach (var camera in allCameras)
            {
                // Viewport x and y run 0 to 1 across the view, and z is the depth in front of the
                // camera. For example, (0.5, 0.5, 10) passes, while (1.2, 0.5, 10) lies off the
                // right edge.
                Vector3 cameraPoint = camera.WorldToViewportPoint(transform.position);
                if (!IsViewPortPointInBounds(cameraPoint))
                {
                    continue;
                }
                var screenPoint = camera.WorldToScreenPoint(transform.position);
                // The implicit Vector3-to-Vector2 conversion drops the depth.
                return screenPoint;
            }

            return null;
        }

        public static Vector2? FindScreenPositionFromRectTransfrom(GameObject target)
        {
            var rectTransform = target.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                return null;
            }
            var canvas = target.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                return null;
            }
            // worldCamera is null for canvases without an assigned camera; returning null here
            // lets the Transform lookup run.
            var camera = canvas.worldCamera;
            if (camera == null)
            {
                return null;
            }
            var cameraPoint = camera.WorldToViewportPoint(rectTransform.position);
            if (IsViewPortPointInBounds(cameraPoint))
            {
                var screenPoint = camera.WorldToScreenPoint(rectTransform.position);
                return screenPoint;
            }

            return null;
        }

        private static Vector2? CheckIfOverlay(GameObject target)
        {
            var rectTransform = target.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                return null;
            }

            var canvas = rectTransform.GetComponentInParent<Canvas>();
            if (canvas == null || canvas.renderMode != RenderMode.ScreenSpaceOverlay)
            {
                return null;
            }

            // This is the pivot's screen position, which is the rect's center only when the pivot
            // is (0.5, 0.5).
            var screenPoint = rectTransform.position;
            return screenPoint;
        }


        private static bool IsViewPortPointInBounds(Vector3 screenPoint)
        {
            // The bounds are inclusive, so a point exactly on the view's edge counts as visible.
            return screenPoint.z >= 0 && screenPoint.x >= 0 && screenPoint.x <= 1 && screenPoint.y >= 0 && screenPoint.y <= 1;
        }
    }
}
