/*
 * Button for a timed bonus event: after the base setup it finds the silver and exp badges, and
 * Draw shows the badge matching the event with its rate as "+N". SetData must come before Draw.
 */
using UnityEngine;

public class TimeEventIcon : EventIcon
{
	private GameObject _silverGo;
	private GameObject _expGo;
	private EventData.Event _event;
	
	public override void Init( int index, GameObject go, OnClickEvent onClickEvent )
	{
		base.Init(index, go, onClickEvent);
		
		_silverGo = go.transform.Find("Icon_Silver").gameObject;
		_expGo = go.transform.Find("Icon_EXP").gameObject;
		
		_silverGo.SetActive(false);
		_expGo.SetActive(false);
	}
	
	public override void Uninit()
	{
		_event = null;
		
		_silverGo = null;
		_expGo = null;
		
		base.Uninit ();
	}
	
	public void SetData( EventData.Event e )
	{
		_event = e;
	}
	
	public EventData.Event Event { get { return _event; } }
	
	public override void Draw()
	{
		base.Draw ();
		
		// Silver takes precedence for the label text, while each badge's visibility below follows
		// its own flag.
		if(_event.IsSilver)
		{
			string rate = string.Format("+{0}", _event.silver_rate);
			_silverGo.transform.Find("Label_num").GetComponent<UILabel>().text = rate;
		}
		else if(_event.IsExp)
		{
			string rate = string.Format("+{0}", _event.exp_rate);
			_expGo.transform.Find("Label_num").GetComponent<UILabel>().text = rate;
		}
		
		_silverGo.SetActive(_event.IsSilver);
		_expGo.SetActive(_event.IsExp);
	}
}
