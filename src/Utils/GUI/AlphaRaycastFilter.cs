/*
 * Lets a UI element accept pointer raycasts only where its sprite texture's pixel has alpha above
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
	public class AlphaRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
	{
		[SerializeField] private RectTransform _rectTransform;
		[SerializeField] private Image _image;

		public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{
			Vector2 localCursor;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPoint, eventCamera, out localCursor);

			// Converts the local point into 0–1 fractions of the rect: a point 25 units from the
			// left of a 100-wide rect gives 0.25, which maps to texel 64 on a 256-wide texture.
			Vector2 pivotBasedPosition = localCursor - _rectTransform.rect.min;
			pivotBasedPosition.x /= _rectTransform.rect.width;
			pivotBasedPosition.y /= _rectTransform.rect.height;

			var texture = _image.sprite.texture;

			var x = (int)(pivotBasedPosition.x * texture.width);
			var y = (int)(pivotBasedPosition.y * texture.height);

			// Points outside the rect fall outside the texture and are rejected.
			if (x >= texture.width || y >= texture.height || x < 0 || y < 0)
			{
				return false;
			}

			// GetPixel requires the texture to be readable.
			var pixel = texture.GetPixel(x, y);

			return pixel.a > 0;
		}
	}
}
