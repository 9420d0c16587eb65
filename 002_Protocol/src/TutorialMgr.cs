using System.Collections.Generic;

/// <summary>
/// Runs the out-game tutorial while the server's tutorial step is before CompleteGame. Its event
/// player holds the current commands and calls the end feedback when no event is playing.
/// </summary>
public class TutorialMgr
{
	public class TutorialEventPlayer
	{
		public delegate void EndFeedBackFunc();

		public EndFeedBackFunc _endFeedBackFunc = null;

		private List<object> _curCmdList = new List<object>();
		private CinemaBubbleMgr _bubbleMgr = null;

		public List<object> GetCurCmdList()
		{
			return _curCmdList;
		}

		public CinemaBubbleMgr GetBubbleMgr()
		{
			if (_bubbleMgr == null)
			{
				_bubbleMgr = new CinemaBubbleMgr();
				_bubbleMgr.Init();
			}
			return _bubbleMgr;
		}

		public bool IsPlaying()
		{
			return _curCmdList.Count > 0;
		}

		public void Update()
		{
			if (IsPlaying() || _endFeedBackFunc == null)
				return;

			EndFeedBackFunc endFeedBackFunc = _endFeedBackFunc;
			_endFeedBackFunc = null;
			endFeedBackFunc();
		}
	}

	private TutorialEventPlayer _eventPlayer = new TutorialEventPlayer();

	/// <summary>
	/// Called once the tutorial step is known at login. A finished tutorial returns false and the
	/// intro moves to the camp; otherwise the tutorial manager is made and moves there itself.
	/// </summary>
	public static bool TutorialCampInitProcess(bool fromIntro)
	{
		if (TutorialGlobalData._outGame_Tutorial_Server_Step >= (int)TutorialStep.CompleteGame)
			return false;

		Pj1._tutorialMgr = new TutorialMgr();
		Pj1._gameMgr._stageMgr._curStage.SetNextStage(BaseStage.Type.Camp, "CampMainPage");
		CommonUi._waitingPopup.SetActive(true);
		return true;
	}

	public TutorialEventPlayer GetTutorialEventPlayer()
	{
		return _eventPlayer;
	}

	public bool IsStartTutorial()
	{
		return _eventPlayer.IsPlaying();
	}

	/// <summary>
	/// True while the tutorial has not reached its final client step.
	/// </summary>
	public bool PublicCheckFinalTutorialStep()
	{
		return TutorialGlobalData._outGame_Tutorial_Server_Step < TutorialGlobalData._final_Tutorial_Client_Step;
	}

	public void Update()
	{
		_eventPlayer.Update();
	}

	public void Uninit()
	{
		_eventPlayer._endFeedBackFunc = null;
		_eventPlayer.GetCurCmdList().Clear();
	}
}
