/*
 * Each frame, turns the object toward the main camera's position flattened to y = 0, with
 * Vector3.up as up, and skips frames that have no camera.
 */
using BoardKings.GameCamera;
using UnityEngine;

public class SpriteBillboardFoward : MonoBehaviour
{
    private void Update()
    {
        var mainCamera = RootCamera.MainGameCamera;
        if (mainCamera == null)
        {
            return;
        }
        var tileToCameraVector = mainCamera.transform.position;
        Vector3 projectPoint = new Vector3(tileToCameraVector.x, 0f, tileToCameraVector.z);
        transform.LookAt(projectPoint, Vector3.up);
    }
}
