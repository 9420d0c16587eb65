/// <summary>
/// How far a map has been cleared.
/// </summary>
public class MapStep
{
	public enum Class
	{
		NONE,
		CLEAR,
		PERFECT,
	}
}
