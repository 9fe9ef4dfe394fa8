/*
 * Computes an orthographic camera's visible world rectangle from its size and the screen aspect,
 * as zero-depth bounds centred on the camera.
 */
using UnityEngine;
 
public static class CameraExtensions
{
	public static Bounds OrthographicBounds(this Camera camera)
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		float cameraHeight = camera.orthographicSize * 2;
		Bounds bounds = new Bounds(
			camera.transform.position,
			new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
		return bounds;
	}
}
