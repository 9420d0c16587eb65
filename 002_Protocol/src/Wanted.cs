/// <summary>
/// The wanted (raid) state of the game; _puclibWanted holds what every team page may read.
/// </summary>
public class Wanted
{
	public static Wanted _wanted = new Wanted();

	public PublicWanted _puclibWanted = new PublicWanted();

	public class PublicWanted
	{
		readonly RaidInfo _raidInfo = new RaidInfo();

		public RaidInfo GetRaidInfo()
		{
			return _raidInfo;
		}
	}
}
