// Shared by the sign-in stand-ins (Google Play Games, Facebook, Hive): the one local user they sign
// in, named by settings PJ1_SIGNIN_ID and PJ1_SIGNIN_NAME, with no network.
using System;

static class LocalSignIn
{
	static string Env(string key, string def)
	{
		string v = Environment.GetEnvironmentVariable(key);
		return string.IsNullOrEmpty(v) ? def : v;
	}

	public static string Id => Env("PJ1_SIGNIN_ID", "localuser");
	public static string Name => Env("PJ1_SIGNIN_NAME", "Player");
	public static string Email => Id + "@localhost";
	public static string Token(string service) => service + "-" + Id;
}
