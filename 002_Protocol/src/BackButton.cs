using UnityEngine;

/// <summary>
/// Put on a button that the device back key presses: the back button manager picks the topmost
/// shown one by Layer, then Depth.
/// </summary>
public class BackButton : MonoBehaviour
{
	public int Layer
	{
		get { return gameObject.layer; }
	}

	public int Depth
	{
		get { return Util.GetUiDepth(transform); }
	}

	void Start()
	{
		Pj1._backBtnMgr.AddBackBtn(this);
	}

	void OnDestroy()
	{
		Pj1._backBtnMgr.DelBackBtn(this);
	}

	public void Click()
	{
		Pj1._gameMgr.OnClick(gameObject);
	}
}
