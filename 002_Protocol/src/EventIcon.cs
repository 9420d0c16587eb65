using UnityEngine;

/// <summary>
/// An icon in an event icon slot: Init gives it its index, object and click callback; a click on
/// its object calls back with the index.
/// </summary>
public class EventIcon
{
	protected int _index = -1;
	protected GameObject _go = null;
	private OnClickEvent _onClickEvent = null;

	public virtual void Init(int index, GameObject go, OnClickEvent onClickEvent)
	{
		_index = index;
		_go = go;
		_onClickEvent = onClickEvent;
		// The icon is added from its own prefab, so its button is hooked to the game here.
		Util.RegisterUIButtonMessage(go);
	}

	/// <summary>
	/// Destroys the icon object, which the page added to the slot.
	/// </summary>
	public virtual void Uninit()
	{
		_onClickEvent = null;
		if (_go != null)
		{
			Object.Destroy(_go);
			_go = null;
		}
	}

	public virtual void Draw()
	{
		_go.SetActive(true);
	}

	public void OnClick(GameObject uiObj)
	{
		if (_go != null && uiObj == _go && _onClickEvent != null)
		{
			_onClickEvent(_index);
		}
	}
}
