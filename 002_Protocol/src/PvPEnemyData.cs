/// <summary>
/// A PvP opponent or friend as its info popup shows it: name, level and the friendship level with
/// its points towards the next level.
/// </summary>
public class PvPEnemyData
{
	public string _sid = string.Empty;
	public int _level = 0;
	public int _fsLevel = 0;
	public int _fsValue = 0;
	public int _nextFsValue = 0;
}
