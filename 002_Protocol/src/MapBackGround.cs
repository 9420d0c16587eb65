using UnityEngine;

/// <summary>
/// A map background layer that scrolls with the map camera: back layers (positive depth) slower
/// than the map, forward layers (negative depth) faster, never further than _maxMovePos.
/// </summary>
public class MapBackGround : MonoBehaviour
{
	public Vector3 _maxMovePos;
	public GameObject _uvAnimationPlane;

	Camera _cam;
	int _depth;
	Vector3 _basePos;

	public void Init(Camera cam)
	{
		_cam = cam;
		_basePos = transform.position;
		CurRenderUpdateFrame();
	}

	public void SetDepth(int depth)
	{
		_depth = depth;
		Vector3 pos = transform.position;
		pos.z = depth;
		transform.position = pos;
	}

	public void SetRenderQueue(int renderQueue)
	{
		if (renderQueue != -1 && GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
		}
	}

	public void CurRenderUpdateFrame()
	{
		// A back layer at depth 10 follows the camera by 1/10 less than the map moves.
		float followRate = _depth > 0 ? 1f - 1f / _depth : 1f + 1f / -_depth;
		Vector3 camPos = _cam.transform.position;
		Vector3 pos = transform.position;
		pos.x = _basePos.x + Mathf.Min(Mathf.Max(camPos.x * followRate, -_maxMovePos.x), _maxMovePos.x);
		pos.y = _basePos.y + Mathf.Min(Mathf.Max(camPos.y * followRate, -_maxMovePos.y), _maxMovePos.y);
		transform.position = pos;
		if (_uvAnimationPlane != null)
		{
			_uvAnimationPlane.transform.position = pos;
		}
	}
}
