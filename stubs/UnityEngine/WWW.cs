// Stand-in for the engine (UnityEngine): WWW, real HTTP through HttpClient (server names sent through the host map).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AutomaticDecompression = DecompressionMethods.None });
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly int version = -1;
		volatile bool done;
		byte[] body = new byte[0];
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			Uri uri;
			string target = Uri.TryCreate(url, UriKind.Absolute, out uri) ? (uri.IsFile ? uri.LocalPath : EngineHost.MapUrl(uri)) : null;
			Task.Run(() => Fetch(uri != null && uri.IsFile, target, postData, headers));
		}

		WWW(string url, int version) : this(url) { this.version = version; }

		/// <summary>
		/// Always downloads. The version only makes a successful fetch call Caching.Add, while
		/// Unity's method loads a cached copy without downloading.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

		public string url { get; }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, whose progress rises during a download.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				if (done) t.LoadImage(body);
				t.name = url;
				return t;
			}
		}

		// A bundle is a blank placeholder once its bytes are here.
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || err != null) return null;
				if ((object)bundle == null) bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) };
				return bundle;
			}
		}

		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		async Task Fetch(bool file, string target, byte[] postData, Hashtable requestHeaders)
		{
			try {
				if (target == null) throw new Exception("Cannot resolve destination host (" + url + " is not in the host map)");
				if (file) {
					body = File.ReadAllBytes(target);
				} else {
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (requestHeaders != null)
						foreach (DictionaryEntry h in requestHeaders) {
							string k = h.Key.ToString(), v = h.Value?.ToString();
							if (!req.Headers.TryAddWithoutValidation(k, v)) req.Content?.Headers.TryAddWithoutValidation(k, v);
						}
					using (HttpResponseMessage resp = await client.SendAsync(req, cancel.Token)) {
						body = await resp.Content.ReadAsByteArrayAsync(cancel.Token);
						Dictionary<string, string> hs = new Dictionary<string, string>();
						hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (var h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						headers = hs;
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				if (err == null && version >= 0) Caching.Add(url, version);
			} catch (Exception e) {
				err = e is OperationCanceledException ? "Request aborted" : e.Message;
			}
			done = true;
		}
	}
}
