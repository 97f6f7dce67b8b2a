using UnityEngine;

namespace BoardKings.Utils
{
	[ExecuteInEditMode]
	public class CameraAspectRatioChanger : MonoBehaviour 
	{
		[SerializeField]
		private float _startRatio;

		private Camera _cachedCamera;

		private Camera Camera
		{
			get
			{
				if (_cachedCamera == null)
				{
					_cachedCamera = GetComponent<Camera>();
				}

				return _cachedCamera;
			}
		}

		private void Start () 
		{
			ChangeAspectRatio(_startRatio);
		}

		private void ChangeAspectRatio(float newRatio)
		{
			var actualRatio = (float)Screen.width / (float)Screen.height;
			
			// A ratio of 0 means keep the screen ratio, which gives a full-screen rect.
			if(newRatio == 0) 
			{
				newRatio = actualRatio;
			}
			
			// Example: a 0.5 screen with a 0.75 target gives about 0.67, so the view uses 67% of
			// the height with 16.5% bars top and bottom.
			var changingFactor = actualRatio / newRatio;		// our factor is relevant to the change of horizontal axis
			
			if(changingFactor < 1) 
			{
				// we need to add the the bottom and top 
				// we change the y and height
				var newRect = Camera.rect;
				newRect.width = 1;
				newRect.height = changingFactor;
				newRect.x = 0;
				newRect.y = (1 - changingFactor) / 2;
				Camera.rect = newRect;
			} 
			else 
			{
				var reversedFactor = 1 / changingFactor;
				// we add left and right 
				// we need to change the x and width
				var newRect = Camera.rect;
				newRect.width = reversedFactor;
				newRect.height = 1;
				newRect.x = (1 - reversedFactor) / 2;
				newRect.y = 0;
				Camera.rect = newRect;
			}
		} 
	}
}
