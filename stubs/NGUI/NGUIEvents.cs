// Stand-in for NGUI: input and controls (click/press entry, button message, buttons, input field, sliders).
using System.Collections.Generic;
using UnityEngine;

// The host's touch: press and release on one object, then OnClick, as NGUI sends them.
// Like NGUI's ray, it misses inactive objects and disabled colliders.
public static class UICamera
{
	static bool Hit(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		return go.activeInHierarchy && (c == null || c.enabled);
	}

	public static void Press(GameObject go, bool pressed)
	{
		if (!Hit(go)) return;
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	public static void Click(GameObject go)
	{
		if (!Hit(go)) return;
		Press(go, true);
		Press(go, false);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	public void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	public void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Off means its collider is off, so clicks miss it.
	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
	}

	public void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIImageButton : UIButton { }

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}

	// Stand-in only: the host's Enter key.
	public void Submit()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }
