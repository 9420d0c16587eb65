/// <summary>
/// Which login pages the build offers: the test (account and password) page, the Hive page, or
/// both.
/// </summary>
public class LoginConfig
{
	public enum LoginType
	{
		TEST_ONLY,
		HIVE_ONLY,
		TEST_AND_HIVE,
	}

	public static LoginType _loginType = LoginType.TEST_AND_HIVE;

	public static LoginType GetLoginType()
	{
		return _loginType;
	}
}
