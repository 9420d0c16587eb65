/// <summary>
/// An episode of the adventure and its difficulties.
/// </summary>
public class Episode
{
	public enum 난이도
	{
		보통,
	}
}
