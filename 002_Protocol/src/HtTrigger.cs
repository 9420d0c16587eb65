using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A battle presentation step that BtTriggerMgr fires once Time.time reaches _time.
/// </summary>
public abstract class HtTrigger
{
	public float _time;

	protected HtTrigger(float time)
	{
		_time = time;
	}

	public abstract void Fire();

	public class PlayAni : HtTrigger
	{
		SkeletonAnimation _skelAni;
		string _aniName;
		string _postAniName;

		public PlayAni(float time, SkeletonAnimation skelAni, string aniName, string postAniName) : base(time)
		{
			_skelAni = skelAni;
			_aniName = aniName;
			_postAniName = postAniName;
		}

		public override void Fire()
		{
			Ani.Play(_skelAni, _aniName, _postAniName);
		}
	}

	public class PlaySnd : HtTrigger
	{
		string _sndName;

		public PlaySnd(float time, string sndName) : base(time)
		{
			_sndName = sndName;
		}

		public override void Fire()
		{
			Pj1._soundMgr.AddSound(_sndName);
		}
	}

	/// <summary>
	/// Plays on a transform it follows, or at a fixed position when no transform is given.
	/// </summary>
	public class PlayBattleFx : HtTrigger
	{
		string _fxName;
		Transform _posTr;
		Vector3 _pos;
		int _dir;

		public PlayBattleFx(float time, string fxName, Transform posTr, int dir) : base(time)
		{
			_fxName = fxName;
			_posTr = posTr;
			_dir = dir;
		}

		public PlayBattleFx(float time, string fxName, Vector3 pos, int dir) : base(time)
		{
			_fxName = fxName;
			_pos = pos;
			_dir = dir;
		}

		public override void Fire()
		{
			if (_posTr != null)
			{
				Pj1._battleFxMgr.Play(_fxName, _posTr, _dir);
			}
			else
			{
				Pj1._battleFxMgr.Play(_fxName, _pos, _dir);
			}
		}
	}

	/// <summary>
	/// Pops the header's event mark (Evt_Critical, Evt_Evade...) and fades it out in a second.
	/// </summary>
	public class HeaderUiEvtEff : HtTrigger
	{
		GameObject _headerUiGo;
		BtHeroUi.EventType _eventType;

		public HeaderUiEvtEff(float time, GameObject headerUiGo, BtHeroUi.EventType eventType) : base(time)
		{
			_headerUiGo = headerUiGo;
			_eventType = eventType;
		}

		public override void Fire()
		{
			Transform evtTr = _headerUiGo.transform.Find("Evt_" + _eventType);
			if (evtTr != null)
			{
				evtTr.gameObject.SetActive(true);
				BattleUiDynamic.Add(new BattleUiDynamic.Alpha(evtTr.gameObject, _time, _time + 1f, 1f, 0f));
			}
		}
	}

	/// <summary>
	/// Marks (with a color) or clears (without one) the field cells of a range, a bit mask with one
	/// bit per cell of the 7x3 field, row by row. Every caller passes isBitMask true, so the range is
	/// always read as a bit mask.
	/// </summary>
	public class FieldMark : HtTrigger
	{
		int _range;
		bool _isOn;
		Color _color;

		public FieldMark(float time, int range, Color color, bool isBitMask) : base(time)
		{
			_range = range;
			_isOn = true;
			_color = color;
		}

		public FieldMark(float time, int range, bool isBitMask) : base(time)
		{
			_range = range;
		}

		public override void Fire()
		{
			for (int cellIdx = 0; cellIdx < 21; ++cellIdx)
			{
				if ((_range & (1 << cellIdx)) != 0)
				{
					BtPos pos = new BtPos(cellIdx % 7, cellIdx / 7);
					if (_isOn)
					{
						Pj1._battlePlayer._fieldMark.OnMark(pos, _color);
					}
					else
					{
						Pj1._battlePlayer._fieldMark.OffMark(pos);
					}
				}
			}
		}
	}

	/// <summary>
	/// Skill start: play slows down, everyone but the actor and its targets darkens, the actor grows
	/// and the skill name shows. The statics are filled by the action before the trigger is made.
	/// </summary>
	public class SkillStartFxBegin : HtTrigger
	{
		public static string _actHeroIid;
		public static List<string> _targetHeroIidList = new List<string>();
		public static uint _actHeroCode;
		public static uint _actHeroSkillCode;

		public string _heroIid;
		public uint _skillCode;
		public List<GameObject> _darkGoList = new List<GameObject>();
		public float _oldTimeScale;

		public SkillStartFxBegin(float time) : base(time)
		{
			_heroIid = _actHeroIid;
			_skillCode = _actHeroSkillCode;
		}

		public override void Fire()
		{
			_oldTimeScale = Time.timeScale;
			Time.timeScale = _oldTimeScale * BattleSetting.kSkillStartFxTimeScale;

			foreach (BtHero hero in Pj1._battlePlayer.GetHeroList())
			{
				if (hero._iid != _heroIid && !_targetHeroIidList.Contains(hero._iid))
				{
					_darkGoList.Add(hero._heroCmpt.gameObject);
				}
			}
			_darkGoList.Add(Pj1._battlePlayer._battleBgGo);
			foreach (GameObject go in _darkGoList)
			{
				BtActionSelectPage.SetColor(go.transform, BattleSetting.kSkillStartFxDarkColor, false);
			}

			BtHero actHero = Pj1._battlePlayer.GetHero(_heroIid);
			if (actHero != null)
			{
				actHero._heroCmpt._heroModelGo.transform.localScale = Vector3.one * BattleSetting.kSkillStartFxActHeroModelScale;
			}

			Transform skillStartTr = Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/SkillStart");
			skillStartTr.Find("Label_SkillName").GetComponent<UILabel>().text = TableData.GetStr("db_skill", _skillCode.ToString(), "name");
			skillStartTr.gameObject.SetActive(true);
		}
	}

	public class SkillStartFxEnd : HtTrigger
	{
		SkillStartFxBegin _begin;

		public SkillStartFxEnd(float time, SkillStartFxBegin begin) : base(time)
		{
			_begin = begin;
		}

		public override void Fire()
		{
			Time.timeScale = _begin._oldTimeScale;
			foreach (GameObject go in _begin._darkGoList)
			{
				if (go != null)
				{
					BtActionSelectPage.SetColor(go.transform, Color.white, false);
				}
			}
			_begin._darkGoList.Clear();

			BtHero actHero = Pj1._battlePlayer.GetHero(_begin._heroIid);
			if (actHero != null)
			{
				actHero._heroCmpt._heroModelGo.transform.localScale = Vector3.one;
			}
			Pj1._battlePlayer._newBattleUi._pageGo.transform.Find("Anchor/SkillStart").gameObject.SetActive(false);
		}
	}
}
