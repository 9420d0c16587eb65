using UnityEngine;

/// <summary>
/// A page of a stage, found by its name. Init builds it; Activate shows it (built first if not yet).
/// </summary>
public abstract class BasePage : Pj1Obj
{
	public bool _isInit = false;
	private bool _isActive = false;

	public abstract string GetPageName();

	public bool IsActive()
	{
		return _isActive;
	}

	public override void Init()
	{
		_isInit = true;
	}

	public override void Uninit()
	{
		_isInit = false;
	}

	public override void Activate()
	{
		if (!_isInit)
			Init();
		_isActive = true;
	}

	public override void Deactivate()
	{
		_isActive = false;
	}

	public virtual void LateUpdate()
	{
	}

	public virtual void Close()
	{
	}

	protected void SetNextPage(string pageName)
	{
		Pj1._gameMgr._stageMgr._curStage.SetNextPage(pageName);
	}
}
