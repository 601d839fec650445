// Stand-in for the Unity engine's WWW: real HTTP through HttpClient. A request takes no
// virtual time: the next frame waits for it (Engine.AddPending), then the coroutine that yielded it
// goes on. LoadFromCacheOrDownload keeps what it fetched in the Caching folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly object gate = new object();
		volatile bool done;
		byte[] body;
		string failure;
		AssetBundle bundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Engine.AddPending(Task.Run(() => Fetch(postData, headers)));
		}

		WWW(string url, byte[] cached, bool fromCache)
		{
			this.url = url;
			body = cached;
			done = true;
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false))
				{
					byte[] data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					lock (gate)
					{
						body = data;
						if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				lock (gate) failure = e.GetBaseException().Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the request finishes; Unity's WWW reports values in
		/// between while downloading.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { lock (gate) return done ? failure : null; } }
		public byte[] bytes { get { lock (gate) return done && body != null ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && failure == null) bundle = AssetBundle.LoadFromMemory(bytes);
				return bundle;
			}
		}
		/// <summary>
		/// Dispose does nothing here, so the request runs to its end, whereas Unity's WWW aborts
		/// it.
		/// </summary>
		public void Dispose() { }

		/// <summary>A bundle already fetched for this url and version comes from the Caching folder.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key;
			using (SHA1 sha = SHA1.Create())
				key = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(url + "#" + version))).Replace("-", "");
			string file = Path.Combine(Caching.Folder, key);
			if (File.Exists(file)) return new WWW(url, File.ReadAllBytes(file), true);
			WWW www = new WWW(url);
			Engine.AddPending(Task.Run(async () =>
			{
				while (!www.done) await Task.Delay(1).ConfigureAwait(false);
				if (www.failure == null && www.body != null)
				{
					Directory.CreateDirectory(Caching.Folder);
					File.WriteAllBytes(file, www.body);
				}
			}));
			return www;
		}

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return HttpUtility.UrlEncode(s, e); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e) { return HttpUtility.UrlDecode(s, e); }
	}
}
