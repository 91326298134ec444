// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP (HttpClient), Caching and AssetBundle (blank bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Each WWW starts its HTTP request on a thread-pool task as soon as it is constructed. The
	/// task reads the body into memory, updating progress when a length is known, then sets the
	/// error or records a cache entry before it marks the request done. Until then, error and
	/// assetBundle read null and bytes reads empty.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		volatile float m_progress;
		byte[] m_bytes;
		string m_error;
		readonly int m_cacheVersion = -1;
		AssetBundle m_bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Send(postData, headers));
		}

		WWW(string url, int cacheVersion) : this(url, null, null) { m_cacheVersion = cacheVersion; }

		/// <summary>
		/// Always downloads, unlike Unity, which loads a cached version; a successful download here
		/// only records the URL and version in Caching.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_progress; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		/// <summary>
		/// Always a new blank 2×2 texture: the downloaded bytes are not decoded, unlike Unity,
		/// which builds the texture from the image data.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null) return null;
				return m_bundle ?? (m_bundle = new AssetBundle { name = Path.GetFileName(new Uri(url).AbsolutePath) });
			}
		}

		public override bool keepWaiting { get { return !m_done; } }

		public void Dispose() { m_cancel.Cancel(); }

		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
				{
					long? length = response.Content.Headers.ContentLength;
					var body = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync(m_cancel.Token))
					{
						var buffer = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_cancel.Token)) > 0)
						{
							body.Write(buffer, 0, n);
							if (length > 0) m_progress = Math.Min(1f, (float)body.Length / length.Value);
						}
					}
					m_bytes = body.ToArray();
					if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					else if (m_cacheVersion >= 0) Caching.Add(url, m_cacheVersion);
				}
			}
			catch (Exception e)
			{
				m_error = e is OperationCanceledException ? "Aborted" : e.GetBaseException().Message;
			}
			finally
			{
				m_progress = 1f;
				m_done = true;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				var parts = new List<string>();
				foreach (KeyValuePair<string, string> f in m_fields) parts.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
				return Encoding.UTF8.GetBytes(string.Join("&", parts));
			}
		}
	}

	/// <summary>The downloads LoadFromCacheOrDownload has completed in this run, by URL and version.</summary>
	public static class Caching
	{
		static readonly HashSet<string> s_cached = new HashSet<string>();

		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { lock (s_cached) return s_cached.Contains(version + " " + url); }
		public static bool CleanCache() { lock (s_cached) s_cached.Clear(); return true; }
		internal static void Add(string url, int version) { lock (s_cached) s_cached.Add(version + " " + url); }
	}

	/// <summary>A downloaded bundle; the assets it is asked for are the blank placeholders of Resources.</summary>
	public class AssetBundle : Object
	{
		public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
		public void Unload(bool unloadAllLoadedObjects) { DestroyNow(); }
	}
}
