/// <summary>
/// A battle happening due at _time; BattlePlayer hands it to its registered handlers then.
/// </summary>
public class BattleEvent
{
	public enum Type
	{
		Death,
	}

	public Type _type;
	public string _heroIid;
	public float _time;

	public BattleEvent(Type type, string heroIid, float time)
	{
		_type = type;
		_heroIid = heroIid;
		_time = time;
	}
}
