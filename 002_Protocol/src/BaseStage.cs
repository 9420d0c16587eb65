using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage holds named pages; one of them is current. Page and stage changes asked for during a
/// frame take effect on the next Update.
/// </summary>
public abstract class BaseStage : Pj1Obj
{
	public enum Type
	{
		None,
		Intro,
		Camp,
	}

	public Dictionary<string, BasePage> _pageTable = new Dictionary<string, BasePage>();
	public BasePage _curPage = null;

	private bool _isActive = false;
	private string _nextPageName = null;

	public Type _nextStageType = Type.None;
	public string _nextStagePageName = null;

	public abstract Type GetStageType();

	public bool IsActive()
	{
		return _isActive;
	}

	public override void Activate()
	{
		_isActive = true;
	}

	public override void Deactivate()
	{
		foreach (BasePage page in _pageTable.Values)
		{
			if (page.IsActive())
				page.Deactivate();
			if (page._isInit)
				page.Uninit();
		}
		_curPage = null;
		_isActive = false;
	}

	public void SetNextStage(Type stageType, string pageName)
	{
		_nextStageType = stageType;
		_nextStagePageName = pageName;
	}

	public void SetNextPage(string pageName)
	{
		_nextPageName = pageName;
	}

	/// <summary>
	/// Every page still shown is closed before the next one opens.
	/// </summary>
	private void ChangePage()
	{
		string pageName = _nextPageName;
		_nextPageName = null;

		foreach (BasePage page in _pageTable.Values)
		{
			if (page.IsActive())
				page.Deactivate();
		}
		UiUtil.PreviousPage = null;
		Util._pageChangeList.Add(pageName);

		_curPage = _pageTable[pageName];
		_curPage.Activate();
	}

	public override void Update()
	{
		if (_nextPageName != null)
			ChangePage();

		if (_curPage != null)
			_curPage.Update();
	}

	public virtual void LateUpdate()
	{
		if (_curPage != null)
			_curPage.LateUpdate();
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (_curPage != null)
			return _curPage.OnGameEvent(gameEvent, eventData);

		return false;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (_curPage != null)
			_curPage.OnClick(uiObj);
	}
}
