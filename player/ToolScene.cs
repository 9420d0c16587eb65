using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The tool scenes (player --scene NAME): the one object carrying that component, its Inspector
/// fields set to blank placeholders named after the fields, for the engine to run.
/// </summary>
public static class ToolScene
{
	public static bool Build (string name)
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		switch (name)
		{
		case "enchant_test":
			Fill (go.AddComponent<enchant_test> (), f => f == "_itemFrameObj" ? typeof(Animator) : null, "_enchantEffectUi", "_successUi", "_failUi", "_failItemCrack", "_failItemProtectedUi", "_itemProtectBoxObj", "_bnOkObj");
			// The outcome buttons of the enchant UI, each sending its coroutine's name.
			foreach (string fn in new[] { "EnchantSuccess", "EnchantFail", "EnchantFailItemProtected" })
			{
				GameObject bn = Scene.Child (go.transform.Find ("_enchantUi").gameObject, "Bn_" + fn, 0);
				bn.AddComponent<BoxCollider> ();
				UIButtonMessage msg = bn.AddComponent<UIButtonMessage> ();
				msg.target = go;
				msg.functionName = fn;
			}
			break;
		case "spine_action_test":
			Fill (go.AddComponent<spine_action_test> (), null).speed = 100f;
			break;
		case "dungeon_dialogue_test":
			Fill (go.AddComponent<dungeon_dialogue_test> (), f => f.StartsWith ("_heroObj") ? typeof(SkeletonAnimation) : f.StartsWith ("_hero") ? typeof(UILabel) : typeof(Animator), "_speechbubble", "_heroDialogue", "_heroObj");
			break;
		case "JSUseExample":
			go.AddComponent<JSUseExample> ();
			GameObject connect = Scene.Child (go, "Connect", 0);
			connect.AddComponent<BoxCollider> ();
			connect.AddComponent<UILabel> ().text = connect.name;
			connect.AddComponent<GuiButton> ();
			break;
		case "NGui":
			go.AddComponent<NGui> ();
			break;
		case "Pj1FrameRate":
			go.AddComponent<UILabel> ();
			go.AddComponent<Pj1FrameRate> ();
			break;
		case "ScrollViewFeedBackComponent":
			go.AddComponent<ScrollViewFeedBackComponent> ().Init (ScrollView (go, 10), go);
			break;
		case "ScrollViewFeedBackReMakeComponent":
			go.AddComponent<ScrollViewFeedBackReMakeComponent> ().Init (ScrollView (go, 10), go, null, 0f, 100f);
			break;
		case "ScrollViewScreenRateComponent":
			ScrollViewScreenRateComponent rate = go.AddComponent<ScrollViewScreenRateComponent> ();
			rate.movement = ScrollView (go, 10).movement;
			rate._controlRate = 0.5f;
			break;
		case "VerticalScroll":
			ScrollView (go, 0);
			GameObject row = Scene.Child (go, "Row", 0);
			row.AddComponent<BoxCollider> ().size = new Vector3 (300f, 80f, 0f);
			foreach (string label in new[] { "Label_Rank", "Label_Name", "Label_Score" })
				Scene.Child (row, label, 0).AddComponent<UILabel> ();
			row.SetActive (false);
			VerticalScroll list = new VerticalScroll ();
			list.Init (go);
			for (int i = 1; i <= 5; i++)
			{
				CommonRankInfoCell cell = new CommonRankInfoCell ();
				cell.Init (row, i, "Rank" + i, 1000 - 100 * i);
				list.AddItem (cell);
			}
			list.AddItems ();
			break;
		case "SliderController":
			SliderController slider = new SliderController ();
			slider._slider = go.AddComponent<UISlider> ();
			slider._startRatio = 0f;
			slider._targetRatio = 1f;
			slider._startTime = 0f;
			slider._endTime = 2f;
			go.AddComponent<Ticker> ().tick = slider.Update;
			break;
		case "SoundMgrComponent":
			Pj1._soundMgr.Init ();
			SoundMgrComponent sound = go.AddComponent<SoundMgrComponent> ();
			sound._soundName = "sfx_enchant";
			sound._preDelayTime = 1f;
			break;
		case "AutoCameraShake":
			GameObject cam = new GameObject ("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera> ();
			cam.AddComponent<Animator> ();
			AutoCameraShake shake = go.AddComponent<AutoCameraShake> ();
			shake._aniName = "Shake";
			shake._delayTime = 1f;
			break;
		case "Balloon":
			Scene.Child (go, "Label_Talk", 0).AddComponent<UILabel> ();
			Scene.Child (go, "Sprite_Balloon", 0).AddComponent<UISprite> ().spriteName = "Sprite_Balloon";
			go.AddComponent<Balloon> ();
			break;
		default:
			UnityEngine.Object.DestroyImmediate (go);
			return false;
		}
		go.SetActive (true);
		return true;
	}

	/// <summary>
	/// Sets each empty object or component field to a child named after it: a GameObject field gets
	/// a sprite of its name plus the component kind(field) gives; fields whose names start with one
	/// of off begin hidden. Effects (names holding "Fx") are blank assets that the code clones.
	/// </summary>
	static T Fill<T> (T c, Func<string, Type> kind, params string[] off) where T : Component
	{
		foreach (FieldInfo f in typeof(T).GetFields (BindingFlags.Public | BindingFlags.Instance))
		{
			bool isGo = f.FieldType == typeof(GameObject);
			if (!isGo && !typeof(Component).IsAssignableFrom (f.FieldType)) continue;
			if (isGo && f.Name.Contains ("Fx"))
			{
				f.SetValue (c, Resources.Load (f.Name));
				continue;
			}
			GameObject ph = Scene.Child (c.gameObject, f.Name, 0);
			Type t = isGo ? kind?.Invoke (f.Name) : f.FieldType;
			if (t != typeof(UILabel)) ph.AddComponent<UISprite> ().spriteName = f.Name;
			Component k = t != null ? ph.AddComponent (t) : null;
			f.SetValue (c, isGo ? ph : k);
			ph.SetActive (!Array.Exists (off, o => f.Name.StartsWith (o)));
		}
		return c;
	}

	/// <summary>
	/// A vertical scroll view (clip 400 x 300 at the centre) with n labelled drag items 100 apart
	/// under scroll_view_item_parent, from y 450 down.
	/// </summary>
	static UIScrollView ScrollView (GameObject go, int n)
	{
		go.AddComponent<UIPanel> ().clipRange = new Vector4 (0f, 0f, 400f, 300f);
		UIScrollView view = go.AddComponent<UIScrollView> ();
		view.movement = UIScrollView.Movement.Vertical;
		GameObject parent = Scene.Child (go, "scroll_view_item_parent", 0);
		for (int i = 0; i < n; i++)
		{
			GameObject item = Scene.Child (parent, "Item" + i, 0);
			item.transform.localPosition = new Vector3 (0f, 450f - 100f * i, 0f);
			item.AddComponent<UILabel> ().text = item.name;
			item.AddComponent<UIDragScrollView> ().scrollView = view;
		}
		return view;
	}
}

/// <summary>
/// The host's hold on a button drawn by OnGUI: a click on this object presses the GUI button of
/// its name on the next OnGUI pass.
/// </summary>
public class GuiButton : MonoBehaviour
{
	void OnClick ()
	{
		GUI.Press (name);
	}
}

/// <summary>
/// Calls a plain (non-component) object's Update each frame, as the page owning it would.
/// </summary>
public class Ticker : MonoBehaviour
{
	public Action tick;

	void Update ()
	{
		tick ();
	}
}
