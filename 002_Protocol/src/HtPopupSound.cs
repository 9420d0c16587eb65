using UnityEngine;

/// <summary>
/// Added by Util.SetPopupSound to large popups: plays the popup sound each time it is shown.
/// </summary>
public class HtPopupSound : MonoBehaviour
{
	void OnEnable()
	{
		Pj1._soundMgr.AddSound("sfx_ui_popup", false);
	}
}
