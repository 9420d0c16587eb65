// Stands in for the Facebook SDK for Unity: FB, FBResult, Facebook.HttpMethod and its MiniJSON.
// Login signs in the local user (LocalSignIn) at once; FB.API answers "me" from that user's data
// and the friend lists from a setting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
	public string Text { get; }
	public string Error { get; }
	public FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string AccessToken => IsLoggedIn ? LocalSignIn.Token("fb") : string.Empty;

	public static void Init(Facebook.InitDelegate onInitComplete) { onInitComplete?.Invoke(); }

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		IsLoggedIn = true;
		callback?.Invoke(new FBResult(Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object> { { "access_token", AccessToken }, { "user_id", LocalSignIn.Id } })));
	}

	public static void Logout() { IsLoggedIn = false; }

	// Paths with an optional "?fields=a,b": "me" gives the user's id and name, "me/friends" and
	// "me/invitable_friends" a "data" list of the local friends that setting PJ1_FB_FRIENDS names
	// ("id:name,id:name"); others, or no sign-in, give an error.
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback)
	{
		string[] parts = query.TrimStart('/').Split('?');
		Dictionary<string, object> r = null;
		if (parts[0] == "me")
		{
			r = new Dictionary<string, object> { { "id", LocalSignIn.Id }, { "name", LocalSignIn.Name } };
			string fields = parts.Skip(1).SelectMany(p => p.Split('&')).Where(p => p.StartsWith("fields=")).Select(p => p.Substring(7)).FirstOrDefault();
			if (fields != null)
				r = r.Where(kv => kv.Key == "id" || fields.Split(',').Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
		}
		else if (parts[0] == "me/friends" || parts[0] == "me/invitable_friends")
			r = new Dictionary<string, object> { { "data", (Environment.GetEnvironmentVariable("PJ1_FB_FRIENDS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
				.Select(f => f.Split(':', 2)).Select(f => (object)new Dictionary<string, object> { { "id", f[0] }, { "name", f[f.Length - 1] } }).ToList() } };
		string error = !IsLoggedIn ? "not logged in" : r == null ? "unknown path: " + parts[0] : null;
		callback?.Invoke(error != null ? new FBResult(null, error) : new FBResult(Facebook.MiniJSON.Json.Serialize(r)));
	}
}

namespace Facebook.MiniJSON
{
	// JSON text to Dictionary<string, object> / List<object> / long / double / string / bool / null,
	// and back.
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument d = JsonDocument.Parse(json))
					return From(d.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(From).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }
	}
}
