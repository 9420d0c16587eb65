/// <summary>
/// Random-acquire effects (e.g. a picture pack opening) report their end through CallBack.
/// </summary>
public class RandomAcquireDefaultIcon
{
	public delegate void CallBack();
}
