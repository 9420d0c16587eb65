// Stands in for the Hive SDK module C2SModule (sign-in and SNS pages): Sns_Login signs in the local
// user (LocalSignIn) with no network and hands the result to the callback at once.
using System.Collections.Generic;
using UnityEngine;

public static class C2SModule
{
	public enum Api { Sns_Login, Sns_Show }

	public class Parameter : Dictionary<string, object>
	{
	}

	public class Error
	{
		public string message;
		public override string ToString() { return "Error: " + message; }
	}

	public delegate void ResultDelegate(Api api, Parameter arg, Error error);

	// The result carries type (the login type asked for), vid, sessionToken and name.
	public static void Sns_Login(string loginType, ResultDelegate resultDelegate)
	{
		resultDelegate?.Invoke(Api.Sns_Login, new Parameter { { "type", loginType }, { "vid", LocalSignIn.Id }, { "sessionToken", LocalSignIn.Token("hive") }, { "name", LocalSignIn.Name } }, null);
	}

	// SNS pages (inquiry, notices...) open nowhere here; the call is printed.
	public static void Sns_Show(string showType, ResultDelegate resultDelegate)
	{
		Debug.Log("[Hive] Sns_Show " + showType);
		resultDelegate?.Invoke(Api.Sns_Show, new Parameter { { "type", showType } }, null);
	}
}
