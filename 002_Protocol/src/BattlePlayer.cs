/*
 * Runs the playback of a battle in three nested layers. Environment setup moves the camera, loads
 * the background and creates a catapult for siege modes. Sequence setup passes an init document
 * and the skill database to HtCore.InitBattle, turns the returned status XML into hero and wall
 * objects, and builds a table of state objects. Update then walks those states (Prepare,
 * LeaderSkill, Turn, optionally BattleEndProtocolState, then Finale and Result) while firing timed
 * battle events and state-change callbacks. Calls must go Init, an ActivateBattleEnv_ variant, an
 * ActivateBattleSeq_ variant, Update/LateUpdate each frame until IsEnd, then DeactivateBattleSeq,
 * DeactivateBattleEnv and finally Uninit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;


public class BattlePlayer
{
	/// <summary>
	/// Set from the mode string "normal", "siege" or "besiege". Siege and BeSiege load the same
	/// background and both create a catapult; Siege also mirrors that background horizontally.
	/// </summary>
	public enum Mode { Normal, Siege, BeSiege };
	/// <summary>
	/// Update moves past a finished state only while this is Play. Under Pause the current state
	/// keeps updating but the sequence does not advance. Giving up during Turn forces it back to
	/// Play.
	/// </summary>
	public enum PlayOrder { Play, Pause };
	public enum BattleType { Nodebattle, RaidBattle, PvpBattle, ExpeditionBattle }

	public PlayOrder _playOrder;
	public BattleType _battleType;
	/// <summary>
	/// Init overwrites this value. It gates IsManualBattle, the building of result and
	/// user-selection documents when Turn ends, and the HtCore.ClearBattle call in
	/// DeactivateBattleSeq.
	/// </summary>
	public bool _isBtManualPossible = true;

	/// <summary>
	/// mode: normal, siege, besiege
	/// </summary>
	public Mode _mode;
	public GameObject _battleBgGo;
	public BtCatapult _btCatapult;

	/// <summary>
	/// Loaded once in Init. Its OuterXml goes to HtCore.InitBattle as the skill effect document at
	/// the start of every sequence.
	/// </summary>
	public XmlDocument _dbSkillHtcoreDoc;

	public BattleUi _newBattleUi;

	public BtActionSelectPage _btActionSelectPage;

	/// <summary>
	/// Non-null only between ActivateBattleEnv_ForSimResultPlay and DeactivateBattleEnv. While set,
	/// CreateNormalBattleBg picks background 8 and ActivateBattleSeq_ForSimResultPlay reads its
	/// battles from it.
	/// </summary>
	public XmlDocument _pvpSimResultDoc;
	public XmlNode _nodeBattleStartNode;

	/// <summary>
	/// Holds the level and two id strings for one side. It is handed to the battle UI when a
	/// sequence starts.
	/// </summary>
	public class UserInfo
	{
		public string _level = string.Empty;
		public string _nid = string.Empty;
		public string _sid = string.Empty;
		public UserInfo(string level, string nid, string sid)
		{
			_level = level;
			_nid = nid;
			_sid = sid;
		}
	}
	/// <summary>
	/// Only ActivateBattleEnv_ForSimResultPlay assigns these, and either may be null. Manual
	/// sequences pass whatever values are left from before.
	/// </summary>
	public UserInfo _leftUserInfo;
	public UserInfo _rightUserInfo;

	public BtBaseState _curState;
	/// <summary>
	/// Both environment activations save the camera position here before moving the camera to x =
	/// 0, y = 0. DeactivateBattleEnv restores it.
	/// </summary>
	private Vector3 _oldMainCameraPos;

	/// <summary>
	/// Cleared by ActivateBattleEnv_Common. Set during Turn, it makes Update jump straight to the
	/// end states, and it makes IsBattleWin return false.
	/// </summary>
	public bool _isGiveup;

	/// <summary>
	/// Only the Turn state creates its own userSelectionResultXmlDoc at the end of the state.
	/// </summary>
	public List<XmlDocument> _manualBattleUserSelRtsDocList = new List<XmlDocument>();
	/// <summary>
	/// Only the Turn state creates its own recordXmlDoc at the end of the state.
	/// </summary>
	public List<XmlDocument> _manualBattleRecordDocList = new List<XmlDocument>();
	/// <summary>
	/// This count is made of the Single Battle Simulator.
	/// </summary>
	private int _totalBattleCount;

	/// <summary>
	/// The value returned by HtCore.InitBattle, where a negative value means failure. It is written
	/// into the battle_order attribute of the user-selection document.
	/// </summary>
	private int _battleOrder;

	/// <summary>
	/// Passed unchanged to HtCore.InitBattle by both sequence activations.
	/// </summary>
	public int _manualBattleAtkDir = 1;

	/// <summary>
	/// Cell FX
	/// </summary>
	public BtFieldMark _fieldMark;
	public FieldCellFxMgr _fieldCellFxMgr;

	/// <summary>
	/// A one-shot background index for normal mode. It is used only when there is no sim-result
	/// document and no dungeon episode and chapter. CreateNormalBattleBg resets it to -1 after
	/// every call, so it must be set again before each battle.
	/// </summary>
	public int wantedBattleBg = -1;

	// Misc.
	public XmlNode _battleStartNode;
	public XmlDocument _manualBattleInitDoc;  // xml document for InitBattle()
	public XmlDocument _manualBattleUserSelRtsDoc;
	/// <summary>
	/// Null when a sequence starts. It is filled once when Turn ends in manual-capable play, and
	/// after that GetBattleResultDoc returns it. It is also the previous result passed to
	/// HtCore.IsNextBattleAvailable.
	/// </summary>
	public XmlDocument _manualBattleResultDoc;
	/// <summary>
	/// Read by IsBattleWin and by the Finale transition, whose "result" child text is expected to
	/// be "win" or "lose". This class never assigns it.
	/// </summary>
	public XmlNode _maunalBattle_BattleResultNode;

	/// <summary>
	/// Called after the old state is deactivated. The new type is Invalid when the sequence has
	/// just ended.
	/// </summary>
	public delegate void BattlePlayerStateChangeHandler(BtBaseState.Type oldState, BtBaseState.Type newState);

	/// <summary>
	/// Makes DeactivateBattleEnv run only once for each activation.
	/// </summary>
	private bool _isActiveBattleEnv;
	/// <summary>
	/// Set by the sequence activations and cleared by DeactivateBattleSeq. An activation asserts it
	/// is false, and DeactivateBattleSeq returns early while it is false.
	/// </summary>
	private bool _isActiveBattleSeq;
	/// <summary>
	/// Zero-based index of the current battle. For sim-result play it selects the node_battle_start
	/// entry to play. With _totalBattleCount it decides in Finale whether this is the last battle.
	/// </summary>
	private int _curBattleSeqIdx;

	private BtPostRender _btPostRender;

	public BtStateRender _btStateRender;

	public List<BtHero> _leftTeamHeroList = new List<BtHero>();
	public List<BtHero> _rightTeamHeroList = new List<BtHero>();

	/// <summary>
	/// Keyed by wall iid and filled only when init_stat lists walls. Hashtable.Add throws on a
	/// duplicate key, so wall iids must be unique.
	/// </summary>
	public Hashtable _wallTable = new Hashtable();

	/// <summary>
	/// Rebuilt for each sequence and emptied by DeactivateBattleSeq. Both activations assert it is
	/// empty. The BattleEndProtocolState key exists only in the Online run type.
	/// </summary>
	private Hashtable _battlePlayerStateTable = new Hashtable();

	public delegate void BattleEventHandler(BattleEvent battleEvent);
	/// <summary>
	/// Pending events. Update fires each one once, when Time.time reaches its _time, and then
	/// removes it.
	/// </summary>
	private List<BattleEvent> _battleEventList = new List<BattleEvent>();
	private List<BattleEventHandler> _battleEventHandlerList = new List<BattleEventHandler>();
	private List<BattlePlayerStateChangeHandler> _battlePlayerStateChangeHandlerList = new List<BattlePlayerStateChangeHandler>();

	public BattlePlayer()
	{
	}

	/// <summary>
	/// Returns null for a state that was not built, such as BattleEndProtocolState outside the
	/// Online run type.
	/// </summary>
	public BtBaseState GetBattlePlayerStateObj(BtBaseState.Type battlePlayerStateType)
	{
		return _battlePlayerStateTable.Contains(battlePlayerStateType)
			? _battlePlayerStateTable[battlePlayerStateType] as BtBaseState : null;
	}
	/// <summary>
	/// Returns 1 or 0 rather than a bool. It is 1 only when manual play is allowed and the user's
	/// play mode is Manual.
	/// </summary>
	public int IsManualBattle()
	{
		if (_isBtManualPossible && GameData._userData._btPlayMode == GameData.BtPlayMode.Manual)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Must run before any activation, because sequence setup reads _dbSkillHtcoreDoc and calls
	/// into _newBattleUi and _fieldMark, and Update uses every helper created here.
	/// </summary>
	public void Init(bool isBtManualPossible)
	{
		_dbSkillHtcoreDoc = new XmlDocument();
		{
			TextAsset txtAst = ResourcesBundle.Load("Db/db_skill_htcore", typeof(TextAsset)) as TextAsset;
			_dbSkillHtcoreDoc.LoadXml(txtAst.text);
		}

		_isBtManualPossible = isBtManualPossible;

		{
			_newBattleUi = new BattleUi();
			_newBattleUi.Init();
		}
		{
			_btActionSelectPage = new BtActionSelectPage();
			_btActionSelectPage.Init();
		}
		{
			_fieldMark = new BtFieldMark();
			_fieldMark.Init();
		}
		{
			_fieldCellFxMgr = new FieldCellFxMgr();
			_fieldCellFxMgr.Init();
		}
		{
			_btPostRender = new BtPostRender();
			_btPostRender.Init();
		}

		_btStateRender = new BtStateRender();
		_btStateRender.Init();
	}
	/// <summary>
	/// Each helper is null-checked and then nulled, so a second call only repeats the two manager
	/// Clear calls. _dbSkillHtcoreDoc is dropped, so Init must run again before the next battle.
	/// </summary>
	public void Uninit()
	{
		_dbSkillHtcoreDoc = null;

		if (_fieldCellFxMgr != null)
		{
			_fieldCellFxMgr.Uninit();
			_fieldCellFxMgr = null;
		}
		if (_fieldMark != null)
		{
			_fieldMark.Uninit();
			_fieldMark = null;
		}
		if (_btActionSelectPage != null)
		{
			_btActionSelectPage.Uninit();
			_btActionSelectPage = null;
		}
		if (_newBattleUi != null)
		{
			_newBattleUi.Uninit();
			_newBattleUi = null;
		}
		if (_btPostRender != null)
		{
			_btPostRender.Uninit();
			_btPostRender = null;
		}
		if (_btStateRender != null)
		{
			_btStateRender.Uninit();
			_btStateRender = null;
		}

		Pj1._btTriggerMgr.Clear();

		Pj1._battleFxMgr.Clear();
	}

	public bool IsActiveBattleSeq()
	{
		return _isActiveBattleSeq;
	}

	/// <summary>
	/// The per-battle document lists are cleared here, so they gather results only across the
	/// sequences of one environment. Memory is collected and unused assets are unloaded before the
	/// background loads. The camera Animator turned on here is turned off again by
	/// DeactivateBattleEnv.
	/// </summary>
	public void ActivateBattleEnv_Common(string modeStr, bool isBossBattle)
	{
		_isActiveBattleEnv = true;
		_isGiveup = false;

		{
			_manualBattleUserSelRtsDocList.Clear();
			_manualBattleRecordDocList.Clear();
		}

		System.GC.Collect();
		ResourcesBundle.UnloadUnusedAssets();

		GameObject cameraObj = Camera.main.gameObject;
		cameraObj.GetComponent<Animator>().enabled = true;
	}

	public void ActivateBattleEnv_ForManualBattle(string modeStr = "normal", bool isBossBattle = false)
	{
		ActivateBattleEnv_Common(modeStr, isBossBattle);

		GameObject cameraObj = Camera.main.gameObject;

		// Moves the camera to x = 0, y = 0 and keeps its Z value.
		Vector3 pos = cameraObj.GetComponent<Transform>().position;
		_oldMainCameraPos = pos;
		pos.x = 0f;
		pos.y = 0f;
		cameraObj.GetComponent<Transform>().position = pos;

		// Any string other than the three listed reaches Util.Assert(false) and sets no mode and
		// no background.
		switch (modeStr)
		{
		case "normal":
			_mode = Mode.Normal;
			CreateNormalBattleBg();
			break;
		case "siege":
		case "besiege":
			// Both siege modes share background 2. Siege flips it by negating the local X scale,
			// so a scale of (1,1,1) becomes (-1,1,1).
			_battleBgGo = Util.CreateGameObject(ResourcesBundle.Load("BattleBg/BattleBg_02"), null);
			if (modeStr == "siege")
			{
				_mode = Mode.Siege;

				Vector3 lclScale = _battleBgGo.transform.localScale;
				lclScale.x *= -1f;
				_battleBgGo.transform.localScale = lclScale;
			}
			else
			{
				_mode = Mode.BeSiege;
			}
			_btCatapult = new BtCatapult();
			_btCatapult.Init();
			break;
		default:
			Util.Assert(false);
			break;
		}
	}

	/// <summary>
	/// Unlike the manual path, the battle count comes from the caller and the user infos are
	/// stored. An optional dice string from the document is copied into the dungeon's dice list.
	/// </summary>
	public void ActivateBattleEnv_ForSimResultPlay(XmlDocument pvpSimResultDoc, int totalBattleCount, UserInfo leftUserInfo = null, UserInfo rightUserInfo = null)
	{
		_pvpSimResultDoc = pvpSimResultDoc;

		XmlNode nodePvpSimResult = _pvpSimResultDoc.DocumentElement;
		// SelectSingleNode returns the first node_battle_start, so the first battle's mode sets
		// the environment for every battle played from this document.
		string modeStr = nodePvpSimResult.SelectSingleNode("./node_battle_start/config/mode").FirstChild.Value;
		
		ActivateBattleEnv_Common(modeStr, false);

		GameObject cameraObj = Camera.main.gameObject;

		Vector3 pos = cameraObj.GetComponent<Transform>().position;
		_oldMainCameraPos = pos;
		pos.x = 0f;
		pos.y = 0f;
		cameraObj.GetComponent<Transform>().position = pos;

		_totalBattleCount = totalBattleCount;

		_leftUserInfo = leftUserInfo;
		_rightUserInfo = rightUserInfo;
		
		// Applied only when the document has a dice element and a dungeon exists.
		if (nodePvpSimResult["dice"] != null && Pj1._dungeon != null)
		{
			string diceStr = nodePvpSimResult["dice"].FirstChild.Value;
			Util.GetMarkerDiceList(diceStr, Pj1._dungeon._diceNoList);
		}

		switch (modeStr)
		{
		case "normal":
			_mode = Mode.Normal;
			CreateNormalBattleBg();
			break;
		case "siege":
		case "besiege":
			_battleBgGo = Util.CreateGameObject(ResourcesBundle.Load("BattleBg/BattleBg_02"), null);
			if (modeStr == "siege")
			{
				_mode = Mode.Siege;
 
				Vector3 lclScale = _battleBgGo.transform.localScale;
				lclScale.x *= -1f;
				_battleBgGo.transform.localScale = lclScale;
			}
			else
			{
				_mode = Mode.BeSiege;
			}
			_btCatapult = new BtCatapult();
			_btCatapult.Init();
			break;
		default:
			Util.Assert(false);
			break;
		}
	}

	/// <summary>
	/// Picks the background in priority order. A sim-result document gives 8. Otherwise, when the
	/// episode and chapter are both non-zero, the chapter's battle_bg attribute is used. Otherwise
	/// a pending wantedBattleBg is used, and failing all of these the index is 1. For example, epId
	/// 2 and chId 3 with battle_bg="5" load BattleBg/BattleBg_05.
	/// </summary>
	public void CreateNormalBattleBg()
	{
		int battleBgIdx = 1;
		if (_pvpSimResultDoc != null)
		{
			battleBgIdx = 8;
		}
		else if (GameData._dungeonData._epId != 0 && GameData._dungeonData._chId != 0)
		{
			XmlNode nodeEpisode = XmlRes.GetClientDataResNode().SelectSingleNode(string.Format("./episode_list/episode[@id='{0}']", GameData._dungeonData._epId));
			Util.Assert(nodeEpisode != null);
			XmlNode nodeChapter = nodeEpisode.SelectSingleNode(string.Format("./chapter[@id='{0}']", GameData._dungeonData._chId));
			Util.Assert(nodeChapter != null);
			battleBgIdx = Convert.ToInt32(nodeChapter.Attributes["battle_bg"].Value);
		}
		else if (wantedBattleBg != -1) {
			battleBgIdx = wantedBattleBg;
		}

		// The format puts a fixed "0" before the index, so index 5 gives "BattleBg_05" and index
		// 12 gives "BattleBg_012". If the load returns null, the code falls back to background 1.
		UnityEngine.Object obj = ResourcesBundle.Load(string.Format("BattleBg/BattleBg_0{0}", battleBgIdx));
		if (obj == null)
		{
			battleBgIdx = 1;
			obj = ResourcesBundle.Load(string.Format("BattleBg/BattleBg_0{0}", battleBgIdx));
			Util.Assert(obj != null);
		}
		_battleBgGo = Util.CreateGameObject(obj, null);
		wantedBattleBg = -1; // reset
	}

	public void DestroyBattleBg()
	{
		if (_battleBgGo != null)
		{
			UnityEngine.Object.Destroy(_battleBgGo);
			_battleBgGo = null;
		}
	}

	/// <summary>
	/// Undoes environment activation only. It does not end a running sequence, so
	/// DeactivateBattleSeq should be called first for heroes, walls and states to be released.
	/// </summary>
	public void DeactivateBattleEnv()
	{
		if (_isActiveBattleEnv == false)
			return;
		_isActiveBattleEnv = false;

		GameObject cameraObj = Camera.main.gameObject;
		cameraObj.GetComponent<Transform>().position = _oldMainCameraPos;
		cameraObj.GetComponent<Animator>().enabled = false;
		if (_btCatapult != null)
		{
			_btCatapult.Uninit();
			_btCatapult = null;
		}
		DestroyBattleBg();

		_pvpSimResultDoc = null;
		_nodeBattleStartNode = null;

		Pj1._btTriggerMgr.Clear();

		System.GC.Collect();
		Pj1._soundMgr.AllClearSound();
	}

	/// <summary>
	/// Starts the battle BGM. Update clears it when Turn ends.
	/// </summary>
	public void ActivateBattleSeq_Common()
	{
		Pj1._soundMgr.AddBgm("bgm_battle");
	}

	/// <summary>
	/// battleCountIdx picks the node_battle_start to play, with 0 meaning the first. The single
	/// battle_result node is shared by Finale and Result for every index. The active flag is set
	/// before HtCore.InitBattle runs.
	/// </summary>
	public void ActivateBattleSeq_ForSimResultPlay(int battleCountIdx)
	{
		ActivateBattleSeq_Common();

		Util.Assert(_isActiveBattleSeq == false);
		_isActiveBattleSeq = true;
		_curBattleSeqIdx = battleCountIdx;

		_manualBattleResultDoc = null;
		_manualBattleUserSelRtsDoc = null;

		XmlNode nodePvpSimResult = _pvpSimResultDoc.DocumentElement;
		XmlNode battleStartNode = nodePvpSimResult.SelectNodes("./node_battle_start")[_curBattleSeqIdx];
		XmlNode battleResultNode = nodePvpSimResult.SelectSingleNode("./battle_result");

		{
			// Kept in _manualBattleInitDoc because Update passes it to
			// HtCore.IsNextBattleAvailable when Turn ends.
			_manualBattleInitDoc = BtUtil.MakeBattleInitDoc(battleStartNode);

			StringBuilder skillEffectDoc = new StringBuilder(_dbSkillHtcoreDoc.OuterXml);
			StringBuilder initBattleDoc = new StringBuilder(_manualBattleInitDoc.OuterXml);
			// Output buffers that HtCore.InitBattle writes into, with an initial capacity of
			// 1048576 characters each.
			StringBuilder resultBattleStatus = new StringBuilder(1048576);
			StringBuilder resultBattleLog = new StringBuilder(1048576);
			// 1 only in the two battle-test run types.
			int isUnitTest = 0;
			if (Pj1._gameMgr._runType == GameMgr.RunType.BattleTest_ManualPlay || Pj1._gameMgr._runType == GameMgr.RunType.BattleTest_SimResultPlay)
			{
				isUnitTest = 1;
			}

			// The previous result is null, so each battle played from a sim-result document starts
			// without carrying over a previous result.
			_battleOrder = HtCore.InitBattle(initBattleDoc, null, skillEffectDoc, _manualBattleAtkDir, isUnitTest, resultBattleStatus, resultBattleLog);

			if (_battleOrder < 0)
			{
				Util.Assert(false, "HtCore.InitBattle failed.");
			}

			XmlDocument resultStatusDoc = new XmlDocument();
			resultStatusDoc.LoadXml(resultBattleStatus.ToString());
			// From here on battleStartNode is the root of HtCore's status output, not the sim
			// document. The hero list, walls, leader_skill and turn_list are all read from that
			// status.
			battleStartNode = resultStatusDoc.DocumentElement;
			
			XmlNode initStatNode = battleStartNode.SelectSingleNode("./init_stat");
			Util.Assert(_leftTeamHeroList.Count == 0);
			XmlNode teamNode_Left = initStatNode.SelectSingleNode("./team[@side='left']");
			XmlNodeList heroListXmlL = teamNode_Left.SelectNodes("./hero");
			// Only heroes with hp above 0 become BtHero objects, so an entry with hp="0" is
			// skipped. Each iid must be unique across both teams, because GetHero searches both
			// lists.
			foreach (XmlNode heroNodeL in heroListXmlL)
			{
				int hp = Convert.ToInt32(heroNodeL.Attributes["hp"].Value);
				if (hp > 0)
				{
					string iid = heroNodeL.Attributes["iid"].Value;
					Util.Assert(GetHero(iid) == null);
					BtHero newHero = new BtHero();
					newHero.Init(heroNodeL, BtHero.Side.Left);
					_leftTeamHeroList.Add(newHero);
				}
			}
			

			Util.Assert(_rightTeamHeroList.Count == 0);
			XmlNode teamNode_Right = initStatNode.SelectSingleNode("./team[@side='right']");
			XmlNodeList heroListXmlR = teamNode_Right.SelectNodes("./hero");
			foreach (XmlNode heroNodeR in heroListXmlR)
			{
				int hp = Convert.ToInt32(heroNodeR.Attributes["hp"].Value);
				if (hp > 0)
				{
					string iid = heroNodeR.Attributes["iid"].Value;
					Util.Assert(GetHero(iid) == null);
					BtHero newHero = new BtHero();
					newHero.Init(heroNodeR, BtHero.Side.Right);
					_rightTeamHeroList.Add(newHero);
				}
			}

			// Walls are expected only in the two siege modes.
			XmlNodeList wallListXml = initStatNode.SelectNodes("./walls/wall");
			if (wallListXml.Count > 0)
			{
				Util.Assert(_mode == Mode.Siege || _mode == Mode.BeSiege);
				foreach (XmlNode wallNode in wallListXml)
				{
					BtWall newWall = new BtWall();
					newWall.Init(wallNode);
					_wallTable.Add(newWall._iid, newWall);
				}
			}
		}

		// Must be empty here; the previous DeactivateBattleSeq clears it.
		Util.Assert(_battlePlayerStateTable.Count == 0);

		{
			BtPrepareState newState = new BtPrepareState(this);
			newState.Init();
			_battlePlayerStateTable.Add(BtBaseState.Type.Prepare, newState);
		}
		{
			BtLeaderSkillState newState = new BtLeaderSkillState(this);
			newState.Init(battleStartNode.SelectNodes("./leader_skill"));
			_battlePlayerStateTable.Add(BtBaseState.Type.LeaderSkill, newState);
		}
		{
			BtTurnState newState = new BtTurnState(this);
			newState.Init(battleStartNode.SelectSingleNode("./turn_list"));
			_battlePlayerStateTable.Add(BtBaseState.Type.Turn, newState);
		}
		// The end protocol state only exists in Online run type; Update checks for its key before
		// moving into it, so test runs go from Turn straight to Finale.
		if (Pj1._gameMgr._runType == GameMgr.RunType.Online)
		{
			BtBattleEndProtocolState newState = new BtBattleEndProtocolState(this);
			newState.Init();
			_battlePlayerStateTable.Add(BtBaseState.Type.BattleEndProtocolState, newState);
		}
		{
			BtFinaleState newState = new BtFinaleState(this);
			newState.Init(battleResultNode);
			_battlePlayerStateTable.Add(BtBaseState.Type.Finale, newState);
		}
		{
			BtResultPopupState newState = new BtResultPopupState(this);
			newState.Init(battleResultNode);
			_battlePlayerStateTable.Add(BtBaseState.Type.Result, newState);
		}

		// Each sequence starts in Prepare. Update moves it forward from there.
		_curState = _battlePlayerStateTable[BtBaseState.Type.Prepare] as BtBaseState;
		_curState.Activate();

		_newBattleUi.Activate(_pvpSimResultDoc, _leftUserInfo, _rightUserInfo);

		_fieldMark.Activate();

		// Runs after the hero lists are filled, because it preloads each hero's own effects and
		// sounds.
		PreloadEffectResource();
	}

	/// <summary>
	/// Manual play: the Turn state gets no recorded turn list, and Finale and Result get no result
	/// node. If InitBattle returns a negative order, this returns false before the sequence is
	/// marked active, so no heroes, walls or states exist and DeactivateBattleSeq would return at
	/// once.
	/// </summary>
	public bool ActivateBattleSeq_ForManualBattle(XmlNode nodeBattleStartNode, XmlNode previousBattleResultNode = null)
	{
		if (Pj1._dungeon != null && Pj1._dungeon.GetCurNode() != null)
		{
			string s = string.Format("DgBattle Start MapId:{0}", Pj1._dungeon._mapId);
			DgNode.NodeId nodeId = Pj1._dungeon.GetCurNode().GetNodeId();
			// Step code is node number × 100 + sequence index, so node 7 at sequence 2 reports
			// 702.
			Protocol.ClientStepReport.ReportClientStep(s, nodeId._nodeNo * 100 + NeBattleSeq._seqIdx);
		}
		ActivateBattleSeq_Common();

		Util.Assert(_isBtManualPossible == true);

		_manualBattleResultDoc = null;
		_manualBattleUserSelRtsDoc = null;

		XmlNode battleStartNode = null;
		{
			_manualBattleInitDoc = BtUtil.MakeBattleInitDoc(nodeBattleStartNode);

			StringBuilder skillEffectDoc = new StringBuilder(_dbSkillHtcoreDoc.OuterXml);
			StringBuilder initBattleDoc = new StringBuilder(_manualBattleInitDoc.OuterXml);
			StringBuilder resultBattleStatus = new StringBuilder(1048576);
			StringBuilder resultBattleLog = new StringBuilder(1048576);
			// Null for a first battle. When a previous result node is given, HtCore.InitBattle
			// receives its XML so the new battle can start from it.
			StringBuilder previousBattleResult = null;
			if (previousBattleResultNode != null)
			{
				previousBattleResult = new StringBuilder(previousBattleResultNode.OuterXml);
			}
			int isUnitTest = 0;
			if (Pj1._gameMgr._runType == GameMgr.RunType.BattleTest_ManualPlay || Pj1._gameMgr._runType == GameMgr.RunType.BattleTest_SimResultPlay)
			{
				isUnitTest = 1;
			}

			_battleOrder = HtCore.InitBattle(initBattleDoc, previousBattleResult, skillEffectDoc, _manualBattleAtkDir, isUnitTest, resultBattleStatus, resultBattleLog);
			if (_battleOrder < 0)
			{
				return false;
			}

			Util.Assert(_isActiveBattleSeq == false);
			_isActiveBattleSeq = true;
			_battleStartNode = nodeBattleStartNode;

			// battle_sequence is optional. Without it, _totalBattleCount and _curBattleSeqIdx keep
			// their earlier values, and a total of 0 makes Finale treat the battle as the last
			// one.
			XmlNode battleSeqNode = nodeBattleStartNode.SelectSingleNode("./battle_sequence");
			if (battleSeqNode != null)
			{
				_totalBattleCount = Convert.ToInt32(battleSeqNode.Attributes["total_cnt"].Value);
				_curBattleSeqIdx = Convert.ToInt32(battleSeqNode.Attributes["idx"].Value);
			}

			XmlDocument resultStatusDoc = new XmlDocument();
			resultStatusDoc.LoadXml(resultBattleStatus.ToString());
			battleStartNode = resultStatusDoc.DocumentElement;

			XmlNode initStatNode = battleStartNode.SelectSingleNode("./init_stat");
			Util.Assert(_leftTeamHeroList.Count == 0);
			XmlNode teamNode_Left = initStatNode.SelectSingleNode("./team[@side='left']");
			XmlNodeList heroListXmlL = teamNode_Left.SelectNodes("./hero");
			foreach (XmlNode heroNodeL in heroListXmlL)
			{
				int hp = Convert.ToInt32(heroNodeL.Attributes["hp"].Value);
				if (hp > 0)
				{
					string iid = heroNodeL.Attributes["iid"].Value;
					Util.Assert(GetHero(iid) == null);
					BtHero newHero = new BtHero();
					newHero.Init(heroNodeL, BtHero.Side.Left);
					_leftTeamHeroList.Add(newHero);
				}
			}

			Util.Assert(_rightTeamHeroList.Count == 0);
			XmlNode teamNode_Right = initStatNode.SelectSingleNode("./team[@side='right']");
			XmlNodeList heroListXmlR = teamNode_Right.SelectNodes("./hero");
			foreach (XmlNode heroNodeR in heroListXmlR)
			{
				int hp = Convert.ToInt32(heroNodeR.Attributes["hp"].Value);
				if (hp > 0)
				{
					string iid = heroNodeR.Attributes["iid"].Value;
					Util.Assert(GetHero(iid) == null);
					BtHero newHero = new BtHero();
					newHero.Init(heroNodeR, BtHero.Side.Right);
					_rightTeamHeroList.Add(newHero);
				}
			}

			XmlNodeList wallListXml = initStatNode.SelectNodes("./walls/wall");
			if (wallListXml.Count > 0)
			{
				Util.Assert(_mode == Mode.Siege || _mode == Mode.BeSiege);
				foreach (XmlNode wallNode in wallListXml)
				{
					BtWall newWall = new BtWall();
					newWall.Init(wallNode);
					_wallTable.Add(newWall._iid, newWall);
				}
			}
		}

		Util.Assert(_battlePlayerStateTable.Count == 0);

		{
			BtPrepareState newState = new BtPrepareState(this);
			newState.Init();
			_battlePlayerStateTable.Add(BtBaseState.Type.Prepare, newState);
		}
		{
			BtLeaderSkillState newState = new BtLeaderSkillState(this);
			newState.Init(battleStartNode.SelectNodes("./leader_skill"));
			_battlePlayerStateTable.Add(BtBaseState.Type.LeaderSkill, newState);
		}
		{
			BtTurnState newState = new BtTurnState(this);
			// With no turn list the Turn state starts empty; turns come from live play. The user
			// selections it gathers are later read by GetUserSelectionResultsDoc.
			newState.Init(null);
			_battlePlayerStateTable.Add(BtBaseState.Type.Turn, newState);
		}
		if (Pj1._gameMgr._runType == GameMgr.RunType.Online)
		{
			BtBattleEndProtocolState newState = new BtBattleEndProtocolState(this);
			newState.Init();
			_battlePlayerStateTable.Add(BtBaseState.Type.BattleEndProtocolState, newState);
		}
		{
			BtFinaleState newState = new BtFinaleState(this);
			newState.Init(null);
			_battlePlayerStateTable.Add(BtBaseState.Type.Finale, newState);
		}
		{
			BtResultPopupState newState = new BtResultPopupState(this);
			newState.Init(null);
			_battlePlayerStateTable.Add(BtBaseState.Type.Result, newState);
		}

		_curState = _battlePlayerStateTable[BtBaseState.Type.Prepare] as BtBaseState;
		_curState.Activate();

		_newBattleUi.Activate(null, _leftUserInfo, _rightUserInfo);

		_fieldMark.Activate();

		PreloadEffectResource();

		return true;
	}

	/// <summary>
	/// Warms the effect and sound caches from the hero action viewer resource. It covers the
	/// generic event, state and default action effects, then each present hero's action effects and
	/// sounds, found by its person code, then a fixed set of sounds. Entries with an empty name are
	/// skipped, and the third Preload argument differs by group as written.
	/// </summary>
	private void PreloadEffectResource()
	{
		{
			XmlNodeList eventFxXmlList = XmlRes.GetHeroActionViewerResNode().SelectNodes("./event_fx_list/event");
			for (int i = 0; i < eventFxXmlList.Count; i++)
			{
				string fxName = eventFxXmlList[i].Attributes["fx_name"].Value;
				if (fxName != null && fxName.Length > 0)
				{
					Pj1._battleFxMgr.Preload(fxName, true, 1);
				}
			}
		}
		{
			XmlNodeList stateFxXmlList = XmlRes.GetHeroActionViewerResNode().SelectNodes("./state_fx_list/state");
			for (int i = 0; i < stateFxXmlList.Count; i++)
			{
				string fxName = stateFxXmlList[i].Attributes["fx_name"].Value;
				if (fxName != null && fxName.Length > 0)
				{
					Pj1._battleFxMgr.Preload(fxName, true, 10);
				}
			}
		}
		{
			XmlNodeList fxXmlList = XmlRes.GetHeroActionViewerResNode().SelectNodes("./defualt_hero_action_list/hero/action/*/fx");
			for (int i = 0; i < fxXmlList.Count; i++)
			{
				string fxName = fxXmlList[i].Attributes["name"].Value;
				if (fxName != null && fxName.Length > 0)
				{
					Pj1._battleFxMgr.Preload(fxName, true, 5);
				}
			}
		}
		{
			XmlNodeList sndXmlList = XmlRes.GetHeroActionViewerResNode().SelectNodes("./defualt_hero_action_list/hero/action/*/snd");
			for (int i = 0; i < sndXmlList.Count; i++)
			{
				string sndName = sndXmlList[i].Attributes["name"].Value;
				if (sndName != null && sndName.Length > 0)
				{
					Pj1._soundMgr._soundFactory.SearchAudioRes(sndName, true);
				}
			}
		}
		{
			List<BtHero> heroList = GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				// Hero-specific actions are keyed by the person code derived from the hero code,
				// not by the hero code itself.
				uint persCode = Util.GetHeroPersonCode(heroList[i]._heroCode);
				{
					XmlNodeList fxXmlList = XmlRes.GetHeroActionViewerResNode().SelectNodes(string.Format("./hero_action_list/hero[@code='{0}']/action/*/fx", persCode));
					for (int f = 0; f < fxXmlList.Count; f++)
					{
						string fxName = fxXmlList[f].Attributes["name"].Value;
						if (fxName != null && fxName.Length > 0)
						{
							Pj1._battleFxMgr.Preload(fxName, true, 1);
						}
					}
				}
				{
					XmlNodeList sndXmlList = XmlRes.GetHeroActionViewerResNode().SelectNodes(string.Format("./hero_action_list/hero[@code='{0}']/action/*/snd", persCode));
					for (int s = 0; s < sndXmlList.Count; s++)
					{
						string sndName = sndXmlList[s].Attributes["name"].Value;
						if (sndName != null && sndName.Length > 0)
						{
							Pj1._soundMgr._soundFactory.SearchAudioRes(sndName, true);
						}
					}
				}
			}
		}
		{
			Pj1._soundMgr._soundFactory.SearchAudioRes("sfx_get_buff", true);
			Pj1._soundMgr._soundFactory.SearchAudioRes("sfx_get_debuff", true);
			Pj1._soundMgr._soundFactory.SearchAudioRes("sfx_protect_film_create", true);

			Pj1._soundMgr._soundFactory.SearchAudioRes("evm_win", true);
			Pj1._soundMgr._soundFactory.SearchAudioRes("evm_lose", true);
		}
	}

	/// <summary>
	/// Returns the cached document once Update has stored it. Before that, each call asks HtCore
	/// for the current result and parses it into a new document.
	/// </summary>
	public XmlDocument GetBattleResultDoc()
	{
		Util.Assert(_isBtManualPossible);

		if (_manualBattleResultDoc != null)
		{
			return _manualBattleResultDoc;
		}

		StringBuilder battleResultSb = new StringBuilder(1048576);
		HtCore.GetBattleResult(battleResultSb);
		XmlDocument recordXmlDoc = new XmlDocument();
		recordXmlDoc.LoadXml(battleResultSb.ToString());

		return recordXmlDoc;
	}

	/// <summary>
	/// Wraps the Turn state's raw _userSelResults in a root element carrying the battle order. With
	/// order 3 and no selections the result is &lt;user_selection_result
	/// battle_order="3"&gt;&lt;/user_selection_result&gt;. The Turn state must exist in the table.
	/// </summary>
	public XmlDocument GetUserSelectionResultsDoc()
	{
		Util.Assert(_isBtManualPossible);

		if (_manualBattleUserSelRtsDoc != null)
		{
			return _manualBattleUserSelRtsDoc;
		}

		BtTurnState turnState = _battlePlayerStateTable[BtBaseState.Type.Turn] as BtTurnState;

		StringBuilder useSelectionXmlSb = new StringBuilder();
		useSelectionXmlSb.Append(string.Format("<user_selection_result battle_order=\"{0}\">", _battleOrder));
		if (turnState._userSelResults != null && turnState._userSelResults.Length > 0)
		{
			useSelectionXmlSb.Append(turnState._userSelResults);
		}
		useSelectionXmlSb.Append("</user_selection_result>");

		XmlDocument userSelectionResultsDoc = new XmlDocument();
		userSelectionResultsDoc.LoadXml(useSelectionXmlSb.ToString());

		return userSelectionResultsDoc;
	}

	/// <summary>
	/// The per-battle document lists are kept so they can still be read after the battle ends; only
	/// ActivateBattleEnv_Common clears them. The environment stays up, and a later sequence can be
	/// activated on it.
	/// </summary>
	public void DeactivateBattleSeq()
	{
		if (_isActiveBattleSeq == false)
			return;
		_isActiveBattleSeq = false;

		Pj1._btTriggerMgr.Clear();

		Pj1._soundMgr.AllClearSound();

		if (_isBtManualPossible)
		{
			// Only in the DEV build config: an assertion attribute on fin_stat in the result is
			// shown to the user in a message box.
			if (_manualBattleResultDoc != null
				&& _manualBattleResultDoc.DocumentElement.SelectSingleNode("./fin_stat") != null
				&& _manualBattleResultDoc.DocumentElement.SelectSingleNode("./fin_stat").Attributes["assertion"] != null
				&& BuildConfig._config == BuildConfig.Config.DEV)
			{
				string[] messageArray = new string[1];
				messageArray[0] = _manualBattleResultDoc.DocumentElement.SelectSingleNode("./fin_stat").Attributes["assertion"].Value;
				
				CommonUi._basicMsgBox.Activate(null, 100, messageArray);
			}

			HtCore.ClearBattle();
		}

		_fieldMark.Deactivate();

		_newBattleUi.Deactivate();

		for (int i = 0; i < _leftTeamHeroList.Count; i++)
		{
			_leftTeamHeroList[i].Uninit();
		}
		_leftTeamHeroList.Clear();

		for (int i = 0; i < _rightTeamHeroList.Count; i++)
		{
			_rightTeamHeroList[i].Uninit();
		}
		_rightTeamHeroList.Clear();

		foreach (BtWall wallObj in _wallTable.Values)
		{
			wallObj.Uninit();
		}
		_wallTable.Clear();

		if (_curState != null)
		{
			_curState.Deactivate();
			_curState = null;
		}

		foreach (BtBaseState stateObj in _battlePlayerStateTable.Values)
		{
			stateObj.Uninit();
		}
		_battlePlayerStateTable.Clear();
	}

	/// <summary>
	/// Returns false on give-up or when no result node is set. Otherwise the answer is true only
	/// when the result text is "win".
	/// </summary>
	public bool IsBattleWin()
	{
		if (_isGiveup)
			return false;

		Util.Assert(Pj1._battlePlayer._maunalBattle_BattleResultNode != null);
		if (Pj1._battlePlayer._maunalBattle_BattleResultNode == null)
			return false;

		XmlNode battleResultNode = Pj1._battlePlayer._maunalBattle_BattleResultNode;
		string result = battleResultNode["result"].FirstChild.Value;
		if (result == "win")
			return true;
		else
			Util.Assert(result == "lose");
		return false;
	}

	/// <summary>
	/// Each frame, in order: due events fire, the current state may change, the current state
	/// updates, heroes update, due damage numbers show, and finally the UI and effect helpers
	/// update.
	/// </summary>
	public void Update()
	{
		Util.Assert(_curState != null);

		int idx = 0;
		// Removing an event leaves idx where it is, so the next item slides into place. For
		// example, with events at 1.0, 3.0 and 2.0 and Time.time 2.5, the first and third fire in
		// list order and the one at 3.0 stays.
		while (idx < _battleEventList.Count)
		{
			BattleEvent thisEvent = _battleEventList[idx];
			if (thisEvent._time <= UnityEngine.Time.time)
			{
				for (int i = 0; i < _battleEventHandlerList.Count; i++)
				{
					_battleEventHandlerList[i](thisEvent);
				}

				_battleEventList.RemoveAt(idx);
			}
			else
			{
				++idx;
			}
		}

		BtBaseState.Type curStateType = _curState.GetStateType();
		BtBaseState.Type newStateType = BtBaseState.Type.Invalid;

		// Any branch that is taken keeps this true, even one that ends with the Invalid type. Only
		// the final else clears it.
		bool _isStateChanged = true;
		// Giving up during the Turn state skips the normal Turn end handling, so no user selection
		// or result documents are built for that battle, and play is forced back on so the end
		// protocol state (Finale in test runs, which have none) runs even if the player had paused.
		if (curStateType == BtBaseState.Type.Turn && _isGiveup)
		{
			newStateType = _battlePlayerStateTable.ContainsKey(BtBaseState.Type.BattleEndProtocolState) ? BtBaseState.Type.BattleEndProtocolState : BtBaseState.Type.Finale;
			_playOrder = PlayOrder.Play;
		}
		else if (_curState.IsEnd() && _playOrder == PlayOrder.Play)
		{
			switch (curStateType)
			{
			case BtBaseState.Type.Prepare:
				newStateType = BtBaseState.Type.LeaderSkill;
				break;

			case BtBaseState.Type.LeaderSkill:
				newStateType = BtBaseState.Type.Turn;
				break;

			// The result and user-selection documents are built here once per battle and added to
			// the lists. The asserts expect both to still be null from the sequence start.
			case BtBaseState.Type.Turn:
				if (_isBtManualPossible)
				{
					Util.Assert(_manualBattleUserSelRtsDoc == null);
					Util.Assert(_manualBattleResultDoc == null);

					_manualBattleUserSelRtsDoc = GetUserSelectionResultsDoc();
					_manualBattleResultDoc = GetBattleResultDoc();
					_manualBattleUserSelRtsDocList.Add(_manualBattleUserSelRtsDoc);
					_manualBattleRecordDocList.Add(_manualBattleResultDoc);
				}
				{
					bool _isNextBattleAvail = false;
					// Both documents are needed for the check. Outside manual-capable play the
					// result document stays null, so a next battle is never reported as available.
					if (_manualBattleInitDoc != null && _manualBattleResultDoc != null)
					{
						StringBuilder initBattleDoc = new StringBuilder(_manualBattleInitDoc.OuterXml);
						StringBuilder previousBattleResultDoc = new StringBuilder(_manualBattleResultDoc.OuterXml);
						if (HtCore.IsNextBattleAvailable(initBattleDoc, previousBattleResultDoc) != 0)
						{
							_isNextBattleAvail = true;
						}
					}

					// Finale is the default; when no further battle is available and the end
					// protocol state exists (Online run type only), the results are sent through
					// that state first, and it then leads to Finale.
					newStateType = BtBaseState.Type.Finale;

					if (_isNextBattleAvail == false)
					{
						if (_battlePlayerStateTable.ContainsKey(BtBaseState.Type.BattleEndProtocolState))
							newStateType = BtBaseState.Type.BattleEndProtocolState;
					}
				}
				{
					// Stops the battle BGM that ActivateBattleSeq_Common started.
					Pj1._soundMgr.ClearBgm();
				}
				break;

			case BtBaseState.Type.BattleEndProtocolState:
				{
					newStateType = BtBaseState.Type.Finale;
				}
				break;

			case BtBaseState.Type.Finale:
				{
					if (Pj1._dungeon != null && Pj1._dungeon.GetCurNode() != null && _maunalBattle_BattleResultNode != null)
					{
						string result = _maunalBattle_BattleResultNode["result"].FirstChild.Value;
						string s = string.Format("DgBattle End({0}) MapId:{1}", result, Pj1._dungeon._mapId);
						DgNode.NodeId nodeId = Pj1._dungeon.GetCurNode().GetNodeId();
						Protocol.ClientStepReport.ReportClientStep(s, nodeId._nodeNo * 100 + NeBattleSeq._seqIdx);
					}
					// A total of 0 means there is no sequence information. With total 3 and index
					// 1 the battle is not the last, so a win ends with Invalid and skips the
					// Result popup, letting the caller start the next battle. A loss or the last
					// battle goes to Result.
					bool isLastBattle = (_totalBattleCount == 0 || _curBattleSeqIdx == _totalBattleCount - 1);
					if (!isLastBattle && IsBattleWin())
					{
						newStateType = BtBaseState.Type.Invalid;
					}
					else
					{
						newStateType = BtBaseState.Type.Result;
					}
				}
				break;

			case BtBaseState.Type.Result:
				newStateType = BtBaseState.Type.Invalid;
				break;

			default:
				Util.Assert(false);
				break;
			}
		}
		else
		{
			_isStateChanged = false;
		}

		if (_isStateChanged)
		{
			// The old state is deactivated before the handlers run, so handlers see _curState as
			// null.
			_curState.Deactivate();
			_curState = null;
			for (int i = 0; i < _battlePlayerStateChangeHandlerList.Count; i++)
			{
				_battlePlayerStateChangeHandlerList[i](curStateType, newStateType);
			}

			if (newStateType != BtBaseState.Type.Invalid)
			{
				// A Type.Invalid target leaves _curState null, which is what IsEnd() reports as
				// the end of the sequence; in Online run type the sequence stays active and the
				// caller is expected to call DeactivateBattleSeq itself, while test run types tear
				// it down here.
				_curState = _battlePlayerStateTable[newStateType] as BtBaseState;
				_curState.Activate();
			}
			else
			{
				if (Pj1._gameMgr._runType != GameMgr.RunType.Online)
				{
					DeactivateBattleSeq();
				}
			}
		}

		// Null once the sequence has ended.
		if (_curState != null)
		{
			_curState.Update();
		}

		for (int i = 0; i < _leftTeamHeroList.Count; i++)
		{
			BtHero hero = _leftTeamHeroList[i];
			hero.Update();
		}
		for (int i = 0; i < _rightTeamHeroList.Count; i++)
		{
			BtHero hero = _rightTeamHeroList[i];
			hero.Update();
		}

		// The damage list belongs to HtHeroActionViewer, not this instance. It is drained the same
		// way as the battle events: entries whose trigger time has passed are shown and removed.
		if (HtHeroActionViewer._eventDamageDataList.Count > 0)
		{
			int order = 0;
			while (order < HtHeroActionViewer._eventDamageDataList.Count)
			{
				if (Time.time >= HtHeroActionViewer._eventDamageDataList[order]._triggerTime)
				{
					HtHeroActionViewer._eventDamageDataList[order].ShowEventDamage();
					HtHeroActionViewer._eventDamageDataList.RemoveAt(order);
				}
				else
				{
					++order;
				}
			}
		}

		_newBattleUi.Update();

		_fieldCellFxMgr.Update();

		// The action select page updates only while it is active.
		if (_btActionSelectPage.IsActive())
		{
			_btActionSelectPage.Update();
		}

		if (_btPostRender != null)
			_btPostRender.Update();

		BattleUiDynamic.Update();
	}

	public void LateUpdate()
	{
		if (_btStateRender != null)
			_btStateRender.LateUpdate();
	}

	/// <summary>
	/// Holds one monster and the heroes keyed by a uint for UpdateForDispatchBattle.
	/// _dispatchBattleData must be assigned before that method is called.
	/// </summary>
	public class DispatchBattleData
	{
		public BtHero _btMonster;
		public Dictionary<uint, BtHero> _btHeroDict = new Dictionary<uint, BtHero>();
	}
	public DispatchBattleData _dispatchBattleData;
	/// <summary>
	/// Used instead of Update for dispatch battles. It skips events, states and damage popups, and
	/// updates only these units, the battle UI and the cell effects.
	/// </summary>
	public void UpdateForDispatchBattle()
	{
		_dispatchBattleData._btMonster.Update();
		foreach (BtHero hero in _dispatchBattleData._btHeroDict.Values)
			hero.Update();

		_newBattleUi.Update();
		_fieldCellFxMgr.Update();
	}

	/// <summary>
	/// True once Update has left _curState null after an Invalid transition. A sequence must be
	/// active when this is called.
	/// </summary>
	public bool IsEnd()
	{
		Util.Assert(IsActiveBattleSeq());

		if (_curState == null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds a new list on each call, left team first and then right. Changing the returned list
	/// does not change the teams.
	/// </summary>
	public List<BtHero> GetHeroList()
	{
		List<BtHero> heroList = new List<BtHero>();
		for (int i = 0; i < _leftTeamHeroList.Count; i++)
		{
			heroList.Add(_leftTeamHeroList[i]);
		}
		for (int i = 0; i < _rightTeamHeroList.Count; i++)
		{
			heroList.Add(_rightTeamHeroList[i]);
		}
		return heroList;
	}

	/// <summary>
	/// Linear search of the left team and then the right; null if neither has the iid.
	/// </summary>
	public BtHero GetHero(string iid)
	{
		for (int i = 0; i < _leftTeamHeroList.Count; i++)
		{
			if (_leftTeamHeroList[i]._iid == iid)
			{
				return _leftTeamHeroList[i];
			}
		}
		for (int i = 0; i < _rightTeamHeroList.Count; i++)
		{
			if (_rightTeamHeroList[i]._iid == iid)
			{
				return _rightTeamHeroList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when no wall has that iid, which is always the case outside the siege modes.
	/// </summary>
	public BtWall GetWall(string iid)
	{
		BtWall wall = null;

		if (_wallTable.ContainsKey(iid))
		{
			wall = _wallTable[iid] as BtWall;
		}
		
		return wall;
	}

	/// <summary>
	/// Events need no ordering; Update scans the whole list every frame.
	/// </summary>
	public void RegisterBattleEvent(BattleEvent newEvent)
	{
		_battleEventList.Add(newEvent);
	}

	/// <summary>
	/// A handler may be registered only once. Every handler receives every event that fires.
	/// </summary>
	public void RegisterBattleEventHandler(BattleEventHandler newHandler)
	{
		Util.Assert(_battleEventHandlerList.Contains(newHandler) == false);
		_battleEventHandlerList.Add(newHandler);
	}

	public void RegisterBattlePlayerStateChangeHandler(BattlePlayerStateChangeHandler newHandler)
	{
		Util.Assert(_battlePlayerStateChangeHandlerList.Contains(newHandler) == false);
		_battlePlayerStateChangeHandlerList.Add(newHandler);
	}

	/// <summary>
	/// The handler is expected to be registered already. List.Remove drops its single entry, and
	/// the registration assert keeps it from being added twice.
	/// </summary>
	public void UnRegisterBattlePlayerStateChangeHandler(BattlePlayerStateChangeHandler handler)
	{
		bool isContains = true;
		Util.Assert(_battlePlayerStateChangeHandlerList.Contains(handler) == isContains);
		_battlePlayerStateChangeHandlerList.Remove(handler);
	}
}
