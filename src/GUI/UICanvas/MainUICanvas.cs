using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.UICanvas {
  /// <summary>
  /// The scene's main UI canvas and the conversions between world, screen and canvas positions.
  /// </summary>
  public class MainUICanvas : MonoBehaviour, IMainUICanvas {
    [SerializeField] private Canvas _canvas;
    [SerializeField] private GraphicRaycaster _graphicRaycaster;

    public Canvas Canvas {
      get { return _canvas; }
    }

    public GraphicRaycaster GraphicRaycaster {
      get { return _graphicRaycaster; }
    }

    private void Awake() {
      if (_canvas == null) {
        _canvas = GetComponent<Canvas>();
      }
      if (_graphicRaycaster == null) {
        _graphicRaycaster = GetComponent<GraphicRaycaster>();
      }
    }

    /// <summary>
    /// Canvas position of a world point: its screen point relative to the screen centre, in canvas units.
    /// </summary>
    public Vector3 GetCanvasPosition(Camera viewPortCamera, Vector3 worldPosition) {
      Vector3 screenPoint = viewPortCamera.WorldToScreenPoint(worldPosition);
      float scale = _canvas != null && _canvas.scaleFactor > 0f ? _canvas.scaleFactor : 1f;
      return new Vector3((screenPoint.x - Screen.width * 0.5f) / scale, (screenPoint.y - Screen.height * 0.5f) / scale, 0f);
    }

    public Vector3 GetCanvasWorldPosition(Camera mainCamera, RectTransform canvasPosition, float distanceFromMainCamera) {
      Camera uiCamera = _canvas != null ? _canvas.worldCamera : null;
      Vector3 screenPoint = uiCamera != null ? uiCamera.WorldToScreenPoint(canvasPosition.position) : canvasPosition.position;
      return mainCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distanceFromMainCamera));
    }
  }
}
