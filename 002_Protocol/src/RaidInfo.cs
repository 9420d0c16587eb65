/// <summary>
/// The wanted (raid) being fought: its episode, level and type.
/// </summary>
public class RaidInfo
{
	public int Ep { get; set; }
	public int Lv { get; set; }
	public int Type { get; set; }
}
