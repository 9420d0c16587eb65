/// <summary>
/// One step of an effect sequence that GameMgr plays: wait startDelay, call EventCallBack, then
/// wait length before the next step.
/// </summary>
public class FxCallBack
{
	public float startDelay = 0.0f;
	public float length = 0.0f;
	public System.Action EventCallBack = null;
}
