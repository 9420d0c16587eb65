/// <summary>
/// The game's calls into the Hive SDK module (C2SModule).
/// </summary>
public class HtHive
{
	public enum LoginType
	{
		Guest,
		Hive,
	}

	public enum SnsShowType
	{
		inquiry_inquire,
	}

	public static void Login(LoginType loginType, C2SModule.ResultDelegate resultCb)
	{
		C2SModule.Sns_Login(loginType.ToString().ToLowerInvariant(), resultCb);
	}

	public static void SnsShow(SnsShowType showType)
	{
		C2SModule.Sns_Show(showType.ToString(), null);
	}
}
