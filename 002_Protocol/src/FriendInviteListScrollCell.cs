using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the outside (Facebook) friends to invite: the friend's name, picture and invite
/// button. The row object is named FbFriend_ and its position, as the picture download finds it.
/// </summary>
public class FriendInviteListScrollCell : VerticalScrollCell
{
	private GameObject _verItemGo;

	public void Init(GameObject scrollView, GameObject addCellItem, int index, Dictionary<string, object> infoDict)
	{
		Index = index;
		Data = infoDict;

		_verItemGo = Util.AddUiObj(scrollView.transform.Find("scroll_view_item_parent").gameObject, addCellItem, true);
		_verItemGo.name = string.Format("FbFriend_{0}", index);
		width = _verItemGo.GetComponent<BoxCollider>().size.x;
		height = _verItemGo.GetComponent<BoxCollider>().size.y;
		Gap = Vector3.one * 8f;

		_verItemGo.transform.Find("Label_Name").GetComponent<UILabel>().text = infoDict["name"] as string;
		_verItemGo.SetActive(true);
		Active();
	}

	public override void Uninit()
	{
		base.Uninit();
		UnityEngine.Object.Destroy(_verItemGo);
		_verItemGo = null;
	}

	public override GameObject GetGameObject()
	{
		return _verItemGo;
	}

	/// <summary>
	/// Hides the invite button once the invite went through.
	/// </summary>
	public void SetInvited()
	{
		_verItemGo.transform.Find("Bn_Invite").gameObject.SetActive(false);
	}

	public static void SetProfileImage(Transform cell, Texture texture)
	{
		cell.Find("Sprite_Profile").GetComponent<UITexture>().mainTexture = texture;
	}
}
