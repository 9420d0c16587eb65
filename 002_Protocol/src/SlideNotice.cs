using UnityEngine;

/// <summary>
/// Slides its object from one local position to another at a fixed speed, then calls
/// onFinishEvent and starts again from the (possibly new) start.
/// </summary>
public class SlideNotice : MonoBehaviour
{
	public delegate void OnFinishEvent();

	public Vector3 from;
	public Vector3 to;
	public float speed = 100.0f;
	public OnFinishEvent onFinishEvent;

	private float _distance = 0.0f;

	void OnEnable()
	{
		transform.localPosition = from;
		_distance = 0.0f;
	}

	void Update()
	{
		float length = Vector3.Distance(from, to);
		_distance += speed * Time.deltaTime;

		if (_distance < length)
		{
			transform.localPosition = Vector3.Lerp(from, to, _distance / length);
			return;
		}

		transform.localPosition = to;
		_distance = 0.0f;
		if (onFinishEvent != null)
			onFinishEvent();
		transform.localPosition = from;
	}
}
