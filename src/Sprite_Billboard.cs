/*
 * Each frame turns the object toward the main game camera with world up kept; frames without a
 * camera are skipped.
 */
using UnityEngine;
using BoardKings.GameCamera;

public class Sprite_Billboard : MonoBehaviour
{
	private void Update()
	{
		var cam = RootCamera.MainGameCamera;
		if (cam == null)
		{
			return;
		}
		transform.LookAt(cam.transform.position, Vector3.up);
	}
}
