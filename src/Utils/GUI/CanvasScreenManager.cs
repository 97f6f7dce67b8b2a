/*
 * On Awake, rescales a CanvasScaler when the screen's aspect ratio differs from the reference
 * resolution's, and exposes aspect and scale values computed from the live screen size.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Utils.GUI
{
	public class CanvasScreenManager : MonoBehaviour, ICanvasScreenManager
	{
		/// <summary>
		/// Width divided by height at or below 0.5 counts as tall: a 1080x2340 screen gives about
		/// 0.46.
		/// </summary>
		private const float TALL_SCREEN_RATIO = 0.5f;

		[SerializeField] private RectTransform _UIContainer;
		[SerializeField] private float _topPadding;
		[SerializeField] private CanvasScaler _canvasScaler;

		private Vector2 _scaleRatios = Vector2.one;
		private float _canvasScale = 1.0f;

		public float DependancyWidth
		{
			get { return _canvasScaler.referenceResolution.x; }
		}

		public float DependancyHeight
		{
			get { return _canvasScaler.referenceResolution.y; }
		}

		public float TopPadding
		{
			get { return IsTallDevice ? -_topPadding : 0f; }
		}

		public float AspectRatio
		{
			get { return (float)Screen.width / (float)Screen.height; }
		}

		public float DefaultAspectRatio
		{
			get { return DependancyWidth / DependancyHeight; }
		}

		public float CanvasScale
		{
			get { return _canvasScale; }
		}

		public float GoldenAspectRatio
		{
			// The reference aspect divided by the screen aspect, never below 1: a reference of
			// 0.5625 on a 0.46 screen gives about 1.22.
			get { return Mathf.Max(1.0f, DefaultAspectRatio / AspectRatio); }
		}

		public Vector2 ScaleRatios
		{
			get { return _scaleRatios; }
		}

		public bool IsTallDevice
		{
			get { return AspectRatio <= TALL_SCREEN_RATIO; }
		}

		private void ResizeCanvas()
		{
			// Within 0.001 of the reference, the scaler is left untouched and CanvasScale stays 1.
			if (IsCloseToDefaultAspectRatio())
			{
				return;
			}

			_scaleRatios = new Vector2((float)Screen.width / DependancyWidth, (float)Screen.height / DependancyHeight);
			// Taking the smaller ratio makes the UI fit both axes: a 1080x1920 reference on a
			// 1440x3120 screen gives ratios 1.333 and 1.625, so the scale is 1.333.
			_canvasScale = Mathf.Min(_scaleRatios.x, _scaleRatios.y);

			_canvasScaler.scaleFactor = _canvasScale;
			// The top padding is applied only on tall devices; on other screens TopPadding is 0.
			_UIContainer.offsetMax = new Vector2(_UIContainer.offsetMax.x, TopPadding);
		}

		private bool IsCloseToDefaultAspectRatio()
		{
			return MathUtils.ApproximatelyEquals(AspectRatio, DefaultAspectRatio, 0.001f);
		}

		public void Awake()
		{
			ResizeCanvas();
		}
	}
}
