using UnityEngine;

/// <summary>
/// Owns the current stage. The intro stage comes first; a stage asks for the next one with
/// SetNextStage and the change is made on the next Update.
/// </summary>
public class StageMgr
{
	public BaseStage _curStage = null;

	public void Init()
	{
		ChangeStage(BaseStage.Type.Intro, string.Empty);
	}

	public bool IsChange()
	{
		return _curStage != null && _curStage._nextStageType != BaseStage.Type.None;
	}

	private void ChangeStage(BaseStage.Type stageType, string pageName)
	{
		if (_curStage != null)
			_curStage.Deactivate();

		switch (stageType)
		{
		case BaseStage.Type.Intro: _curStage = new IntroStage(); break;
		case BaseStage.Type.Camp: _curStage = new CampStage(); break;
		default: Util.Assert(false, stageType.ToString()); return;
		}
		Util._stageChangeList.Add(stageType.ToString());

		_curStage.Activate();
		if (pageName != string.Empty)
			_curStage.SetNextPage(pageName);
	}

	public void Update()
	{
		if (IsChange())
			ChangeStage(_curStage._nextStageType, _curStage._nextStagePageName);

		_curStage.Update();
	}

	public void LateUpdate()
	{
		_curStage.LateUpdate();
	}
}
