/// <summary>
/// One skill of a hero: its db_skill code and its slot type ("magic", "ultimate" or "leader").
/// </summary>
public class SkillData
{
	public uint _id = 0;
	public string _type = string.Empty;
}
