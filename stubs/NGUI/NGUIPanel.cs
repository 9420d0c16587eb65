// Stand-in for NGUI: panel clipping, scroll view, drag-scroll and spring panel, moved in plain numbers.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector4 mClipRange;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public int depth;
	public float alpha = 1f;
	public Vector2 clipOffset;

	// x, y: centre of the clip area (with the scroll offset), z, w: its size.
	public Vector4 clipRange
	{
		get { return new Vector4(mClipRange.x + clipOffset.x, mClipRange.y + clipOffset.y, mClipRange.z, mClipRange.w); }
		set { mClipRange = value; clipOffset = Vector2.zero; }
	}

	// The panel moved by this much: the clip area shifts the other way, so the content shown moves.
	internal void ShiftClip(Vector3 moved)
	{
		clipOffset = new Vector2(clipOffset.x - moved.x, clipOffset.y - moved.y);
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	UIPanel mPanel;
	public Movement movement = Movement.Horizontal;
	public Vector3 currentMomentum = Vector3.zero;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	// The content moves by shifting the panel and the clip area the other way.
	public void MoveRelative(Vector3 relative)
	{
		if (movement == Movement.Horizontal) relative.y = 0f;
		else if (movement == Movement.Vertical) relative.x = 0f;
		transform.localPosition = transform.localPosition + relative;
		panel.ShiftClip(relative);
	}

	void LateUpdate()
	{
		if (currentMomentum.sqrMagnitude < 0.0001f)
		{
			currentMomentum = Vector3.zero;
			return;
		}
		MoveRelative(currentMomentum * Time.unscaledDeltaTime);
		currentMomentum = currentMomentum * (1f - NGUIMath.SpringLerp(9f, Time.unscaledDeltaTime));
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour { }

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public delegate void OnFinished();
	public OnFinished onFinished;
	UIPanel mPanel;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		if (mPanel != null) mPanel.ShiftClip(after - before);
		if (done && onFinished != null) onFinished();
	}
}
