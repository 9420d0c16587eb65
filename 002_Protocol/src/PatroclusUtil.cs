using System.Xml;

/// <summary>
/// Patroclus (person code 34) has no motion of his own per skill step: a step aimed at his own team
/// plays as a buff, any other as an attack.
/// </summary>
public class PatroclusUtil
{
	public enum PatroclusMotionType
	{
		NotPatroclus,
		Atk,
		Buff,
	}

	public static PatroclusMotionType GetPatroclusMotionType(uint skillCode, int targetStep)
	{
		XmlNode rowNode = Pj1._battlePlayer._dbSkillHtcoreDoc.SelectSingleNode(string.Format("./res/table/row[@skill_code='{0}'][@step='{1}']", skillCode, targetStep));
		if (rowNode != null && rowNode.Attributes["target"] != null && rowNode.Attributes["target"].Value.StartsWith("team"))
		{
			return PatroclusMotionType.Buff;
		}
		return PatroclusMotionType.Atk;
	}
}
