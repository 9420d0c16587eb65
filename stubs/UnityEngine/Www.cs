// Stands in for the Unity engine: WWW over HttpClient, WWWForm, Caching and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient();
		volatile bool _isDone;
		byte[] _bytes = new byte[0];
		string _error;
		string _bundle;
		AssetBundle _assetBundle;
		Texture2D _texture;
		public string url { get; }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task t = Task.Run(() => Fetch(postData, headers));
			lock (_pending)
				_pending.Add(t);
		}

		static readonly List<Task> _pending = new List<Task>();
		// While a request is in flight, a frame lasts at least its real step, so replies can arrive.
		internal static void WaitFrame()
		{
			Task[] p;
			lock (_pending)
			{
				_pending.RemoveAll(t => t.IsCompleted);
				p = _pending.ToArray();
			}
			if (p.Length > 0)
				Task.WaitAny(p, (int)(EngineLoop.FrameStep * 1000));
		}

		async Task Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					HttpRequestMessage req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, url);
					if (post != null)
						req.Content = new ByteArrayContent(post);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
								req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage res = await _http.SendAsync(req))
					{
						_bytes = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode)
							_error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (Exception ex)
			{
				_error = (ex.InnerException ?? ex).Message;
			}
			_isDone = true;
		}

		public bool isDone => _isDone;
		/// <summary>
		/// Jumps from 0 to 1 when the fetch ends, with none of the partial values Unity's WWW
		/// reports during a download.
		/// </summary>
		public float progress => _isDone ? 1f : 0f;
		public string error => _isDone ? _error : null;
		public byte[] bytes => _isDone ? _bytes : new byte[0];
		public string text => _isDone ? Decode(_bytes) : "";
		/// <summary>
		/// A blank texture named after the URL, never decoded from the fetched bytes as in Unity.
		/// </summary>
		public Texture2D texture => _texture ?? (_texture = new Texture2D { name = url });
		public AssetBundle assetBundle => _bundle != null && _isDone && _error == null ? _assetBundle ?? (_assetBundle = new AssetBundle { name = _bundle }) : null;
		/// <summary>
		/// Empty body: a request in flight is not aborted, unlike Unity's Dispose.
		/// </summary>
		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW w = Caching.IsVersionCached(url, version) ? new WWW("file://" + Caching.File(url, version)) : new WWW(url);
			w._bundle = Path.GetFileNameWithoutExtension(url);
			return w;
		}

		internal static string Decode(byte[] b)
		{
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
	}

	public class WWWForm
	{
		readonly StringBuilder _data = new StringBuilder();
		internal Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
		public void AddField(string fieldName, string value, Encoding e) => _data.Append(_data.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode(fieldName, e)).Append('=').Append(HttpUtility.UrlEncode(value ?? "", e));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		internal byte[] data => Encoding.ASCII.GetBytes(_data.ToString());
	}

	// Bundles are kept as marker files under DataPath/Cache: a version counts as cached once marked as used.
	public static class Caching
	{
		public static bool ready => true;
		internal static string File(string url, int version) => Path.Combine(Application.persistentDataPath, "Cache", System.Text.RegularExpressions.Regex.Replace(url, "[^A-Za-z0-9.]", "_") + "." + version);
		public static bool IsVersionCached(string url, int version) => System.IO.File.Exists(File(url, version));
		public static bool MarkAsUsed(string url, int version)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(File(url, version)));
			if (!IsVersionCached(url, version))
				System.IO.File.WriteAllBytes(File(url, version), new byte[0]);
			return true;
		}
	}

	// A fetched bundle is blank: its loads give placeholders carrying the asked names.
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		public Object mainAsset => Load(name, typeof(GameObject));
		public Object Load(string name, Type type)
		{
			if (_assets.TryGetValue(name + "|" + type, out Object o))
				return o;
			// Component, TextAsset and abstract types give null and any other type a placeholder,
			// where Unity returns what the bundle actually holds.
			return _assets[name + "|" + type] = typeof(Component).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type) || type.IsAbstract ? null : Resources.Placeholder(name, type);
		}
		public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest { asset = Load(name, type) };
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
