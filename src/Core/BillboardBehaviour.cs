/*
 * Turns its object to face the main game camera every physics step, skipping steps with no camera.
 */
using UnityEngine;
using BoardKings.GameCamera;

namespace BoardKings.Core
{
	public class BillboardBehaviour : MonoBehaviour
	{
		public void FixedUpdate()
		{
			Camera mainCamera = RootCamera.MainGameCamera;

			if (mainCamera == null)
			{
				return;
			}

			transform.LookAt(mainCamera.transform);
		}
	}
}
