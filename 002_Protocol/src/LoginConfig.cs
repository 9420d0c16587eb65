/// <summary>
/// Which login pages the build offers: the test (account and password) page, the Hive page, or
/// both. The setting PJ1_LOGIN_TYPE picks it (TEST_AND_HIVE by default).
/// </summary>
public class LoginConfig
{
	public enum LoginType
	{
		TEST_ONLY,
		HIVE_ONLY,
		TEST_AND_HIVE,
	}

	public static LoginType _loginType = (LoginType)System.Enum.Parse(typeof(LoginType), System.Environment.GetEnvironmentVariable("PJ1_LOGIN_TYPE") ?? "TEST_AND_HIVE");

	public static LoginType GetLoginType()
	{
		return _loginType;
	}
}
