using UnityEngine;

/// <summary>
/// What the friend list and friend request rows share: the row object under the scroll's
/// scroll_view_item_parent, the friend's picture, level, name and last login, and the row taking
/// itself out. The rows register their click and game event handlers; Uninit unregisters them.
/// </summary>
public abstract class FriendRowCell : VerticalScrollCell
{
	public delegate void OnDeleteHandler(VerticalScrollCell cell);

	public OnDeleteHandler _onDelteHandler;

	protected GameObject _verItemGo;

	/// <summary>
	/// Adds the row object; the cell takes its size from the row's BoxCollider.
	/// </summary>
	protected void AddRow(GameObject scrollView, GameObject addCellItem)
	{
		_verItemGo = Util.AddUiObj(scrollView.transform.Find("scroll_view_item_parent").gameObject, addCellItem, true);
		width = _verItemGo.GetComponent<BoxCollider>().size.x;
		height = _verItemGo.GetComponent<BoxCollider>().size.y;
		Gap = Vector3.one * 8f;
	}

	protected void SetFriendLabels(Friend.FriendData friend)
	{
		UITexture texture = _verItemGo.transform.Find("Sprite_Profile").GetComponent<UITexture>();
		Util.SetHeroThumb(texture, System.Convert.ToUInt32(friend._person_code), true, UIDrawCall.Clipping.AlphaClip);
		_verItemGo.transform.Find("Label_Name").GetComponent<UILabel>().text = string.Format("Lv{0}. {1}", friend._level, friend._sid);
		_verItemGo.transform.Find("Label_ConnectTime").GetComponent<UILabel>().text = string.Format(TableData.GetStr("db_text_ui", "text_recent_login", "text"), Util.GetTimeString(friend._last_login_date));
	}

	/// <summary>
	/// The row goes, then the delete handler it had is told.
	/// </summary>
	protected void RemoveRow()
	{
		OnDeleteHandler deleteHandler = _onDelteHandler;
		Uninit();
		if (deleteHandler != null)
		{
			deleteHandler(this);
		}
	}

	public override void Uninit()
	{
		base.Uninit();

		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		_onDelteHandler = null;

		UnityEngine.Object.Destroy(_verItemGo);
		_verItemGo = null;
	}

	public override GameObject GetGameObject()
	{
		return _verItemGo;
	}
}
