// Stand-in for the Unity engine (UnityEngine): WWW over HTTP (HttpClient) and file://, yieldable in a coroutine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient Http = new HttpClient();
		volatile bool _done;
		byte[] _bytes;
		string _error;
		readonly System.Threading.CancellationTokenSource _cancel = new System.Threading.CancellationTokenSource();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					using (var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
					{
						if (postData != null) { req.Content = new ByteArrayContent(postData); req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded"); }
						if (headers != null)
							foreach (var h in headers)
								if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
						using (var resp = await Http.SendAsync(req, _cancel.Token))
						{
							_bytes = await resp.Content.ReadAsByteArrayAsync();
							if (!resp.IsSuccessStatusCode) _error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
						}
					}
				}
			}
			catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; _bytes = new byte[0]; }
			_done = true;
		}

		public string url { get; }
		public bool isDone => _done;
		public string error => _done ? _error : null;
		public byte[] bytes => _done ? _bytes ?? new byte[0] : new byte[0];
		/// <summary>
		/// Always decoded as UTF-8 here; Unity's WWW uses the charset named in the response's
		/// Content-Type when one is given.
		/// </summary>
		public string text => _done && _bytes != null ? Encoding.UTF8.GetString(_bytes) : "";
		public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (!tex.LoadImage(bytes)) { tex.width = 8; tex.height = 8; } }
		public override bool keepWaiting => !_done;
		public void Dispose() { if (!_done) _cancel.Cancel(); }

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
