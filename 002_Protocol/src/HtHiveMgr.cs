using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hive sign-in state and login: one login at a time, its result kept in Pj1._htHiveData and
/// passed to every registered page.
/// </summary>
public class HtHiveMgr
{
	public enum State
	{
		None,
		Title_FirstRun,
		Title_GuestState,
		Title_HiveState,
		Title_LogoutState,
		Play_GuestState,
		Play_HiveState,
	}

	private const string kLastLoginTypeKey = "HiveLastLoginType";

	private static Dictionary<object, C2SModule.ResultDelegate> _resultCbDic = new Dictionary<object, C2SModule.ResultDelegate>();
	private static bool _isLoginTrying = false;

	/// <summary>
	/// The first page that listens starts the title state from the last sign-in kept in PlayerPrefs.
	/// </summary>
	public static void RegisterHiveResultCb(object owner, C2SModule.ResultDelegate resultCb)
	{
		_resultCbDic[owner] = resultCb;

		if (Pj1._htHiveData._state == State.None)
		{
			switch (PlayerPrefs.GetString(kLastLoginTypeKey, string.Empty))
			{
			case "Guest": SetState(State.Title_GuestState); break;
			case "Hive": SetState(State.Title_HiveState); break;
			default: SetState(State.Title_FirstRun); break;
			}
		}
	}

	public static void UnregisterHiveResultCb(object owner)
	{
		_resultCbDic.Remove(owner);
	}

	public static void SetState(State state)
	{
		Pj1._htHiveData._state = state;
	}

	public static bool IsLoginTryAvailable()
	{
		return !_isLoginTrying;
	}

	/// <summary>
	/// False when the login did not start (another one is on its way).
	/// </summary>
	public static bool Login(HtHive.LoginType loginType, bool relogin)
	{
		if (_isLoginTrying)
		{
			return false;
		}

		_isLoginTrying = true;
		HtHive.Login(loginType, (C2SModule.Api api, C2SModule.Parameter arg, C2SModule.Error error) =>
		{
			_isLoginTrying = false;
			if (error == null)
			{
				Pj1._htHiveData._vid = arg["vid"] as string;
				Pj1._htHiveData._sessionToken = arg["sessionToken"] as string;
				SetState(loginType == HtHive.LoginType.Hive ? State.Play_HiveState : State.Play_GuestState);
				PlayerPrefs.SetString(kLastLoginTypeKey, loginType.ToString());
				PlayerPrefs.Save();
			}

			foreach (C2SModule.ResultDelegate resultCb in new List<C2SModule.ResultDelegate>(_resultCbDic.Values))
			{
				resultCb(api, arg, error);
			}
		});
		return true;
	}
}
