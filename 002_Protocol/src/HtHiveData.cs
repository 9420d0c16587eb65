/// <summary>
/// The Hive sign-in of this run: its state and, once signed in, the account id (vid) and session
/// token that the game server login sends.
/// </summary>
public class HtHiveData
{
	public HtHiveMgr.State _state = HtHiveMgr.State.None;
	public string _vid = null;
	public string _sessionToken = null;
}
