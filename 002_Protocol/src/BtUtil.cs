using System;
using System.Collections.Generic;
using System.Xml;

public class BtUtil
{
	public const int kMaxSp = BtHero.kSpGuageFullValue;

	public enum TargetHeroActionExceptionType
	{
		NoException,
		NoneData_Reflection,
	}

	public class HeroBasicInfo
	{
		public uint personCode;
		public int classType;
		public int armType;
	}

	/// <summary>
	/// The person code, class and arm type that pick the acting hero's motions in the viewer
	/// resource.
	/// </summary>
	public static HeroBasicInfo GetHeroBasicInfo_ForFindViewerActionNode(HeroAction heroAction, BtHero btHero, bool isSkillAction, uint skillCode)
	{
		HeroBasicInfo info = new HeroBasicInfo();
		info.personCode = Util.GetHeroPersonCode(btHero._heroCode);
		info.classType = btHero._classType;
		info.armType = btHero._armType;
		return info;
	}

	/// <summary>
	/// A target that only reflected the attack, without any hit data of its own, plays the
	/// reflection motion instead of a hit.
	/// </summary>
	public static TargetHeroActionExceptionType GetTargetHeroActionExceptionType(XmlNode targetHeroNode)
	{
		if (targetHeroNode.Attributes["reflection"] != null && targetHeroNode.Attributes["reflection"].Value == "1"
			&& targetHeroNode.Attributes["damage"] == null && targetHeroNode.Attributes["heal"] == null)
		{
			return TargetHeroActionExceptionType.NoneData_Reflection;
		}
		return TargetHeroActionExceptionType.NoException;
	}

	/// <summary>
	/// The state skill info is a comma separated list of "attackerIid:skillCode"; null or empty gives
	/// an empty list.
	/// </summary>
	public static List<StateSkillId> composeStateSkillIdList(int targetIid, string stateSkillsInfoStr)
	{
		List<StateSkillId> stateSkillIdList = new List<StateSkillId>();
		if (stateSkillsInfoStr != null)
		{
			foreach (string infoStr in Util.Split(stateSkillsInfoStr, ","))
			{
				List<string> parts = Util.Split(infoStr, ":");
				stateSkillIdList.Add(new StateSkillId(Convert.ToInt32(parts[0]), targetIid, Convert.ToInt32(parts[1])));
			}
		}
		return stateSkillIdList;
	}

	/// <summary>
	/// Builds the document HtCore.InitBattle takes from a node_battle_start: its config, init_stat,
	/// leader skills and battle sequence, each hero completed with its class, skill and skill cost
	/// from db_hero and db_skill.
	/// </summary>
	public static XmlDocument MakeBattleInitDoc(XmlNode nodeBattleStartNode)
	{
		XmlDocument initDoc = new XmlDocument();
		XmlElement rootEle = initDoc.AppendChild(initDoc.CreateElement("init_battle")) as XmlElement;
		foreach (XmlNode childNode in nodeBattleStartNode.ChildNodes)
		{
			if (childNode.Name == "config" || childNode.Name == "init_stat" || childNode.Name == "leader_skill" || childNode.Name == "battle_sequence")
			{
				rootEle.AppendChild(initDoc.ImportNode(childNode, true));
			}
		}

		foreach (XmlElement heroEle in rootEle.SelectNodes("./init_stat/team/hero"))
		{
			string heroCode = heroEle.GetAttribute("code");
			int classType = TableData.GetInt("db_hero", heroCode, "class");
			string skillCode = TableData.GetStr("db_hero", heroCode, (classType == BattleSetting.kClassType_Warrior || classType == BattleSetting.kClassType_Specialist) ? "u_skill" : "m_skill");
			heroEle.SetAttribute("class", classType.ToString());
			if (skillCode.Length > 0 && skillCode != "0")
			{
				heroEle.SetAttribute("skill_code", skillCode);
				heroEle.SetAttribute("skill_cost", TableData.GetInt("db_skill", skillCode, "cost").ToString());
			}
		}
		return initDoc;
	}
}
