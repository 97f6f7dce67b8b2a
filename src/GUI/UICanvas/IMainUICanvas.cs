/*
 * Exposes the main UI Canvas and its GraphicRaycaster. It converts a world position to canvas
 * space through a camera, and a canvas RectTransform back to world space at a given distance from
 * the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.UICanvas {
  public interface IMainUICanvas {
    Canvas Canvas { get; }
    GraphicRaycaster GraphicRaycaster { get; }

    Vector3 GetCanvasPosition(Camera viewPortCamera, Vector3 worldPosition);

    Vector3 GetCanvasWorldPosition(Camera mainCamera, RectTransform canvasPosition,
                                   float distanceFromMainCamera);
  }
}
