/*
 * Book page that only tracks whether it is active; Init and Uninit do nothing.
 */
using UnityEngine;

public class CollectedItem 
{
	private bool _isActive;
	
	public void Init(BookPage bookPage)
	{

	}
	
	public void Uninit()
	{

	}

	public bool IsActive() {return _isActive;}

	public void Active() 
	{ 
		_isActive = true;
	}

	public void Deactive() 
	{ 
		_isActive = false;
	}
}
