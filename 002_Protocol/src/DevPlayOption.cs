/// <summary>
/// Developer play options: forced story scenes and a game speed.
/// </summary>
public class DevPlayOption
{
	private static DevPlayOption _instance = null;

	public bool _playStoryForced = false;
	public bool _useTimeScale = false;
	public float _timeScale = 1f;

	public static DevPlayOption GetInstance()
	{
		if (_instance == null)
		{
			_instance = new DevPlayOption();
		}
		return _instance;
	}
}
