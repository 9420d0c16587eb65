using UnityEngine;

/// <summary>
/// The camera that looks at the dungeon map.
/// </summary>
public class MapCamController
{
	Camera _cam;

	public MapCamController(Camera cam)
	{
		_cam = cam;
	}

	public Camera GetCam()
	{
		return _cam;
	}

	public Vector3 GetCamPos()
	{
		return _cam.transform.position;
	}
}
