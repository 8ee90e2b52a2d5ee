// Stand-in for Unity's WWW (UnityEngine): a real HTTP request (System.Net.Http) started at
// construction on a background task; a coroutine yielding it waits until isDone. file:// URLs
// read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task task;
		byte[] _bytes = new byte[0];
		string _error;
		Texture2D _texture;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			task = Task.Run(() => Send(url, postData, headers));
			UnityPlayer.TrackRequest(task);
		}

		/// <summary>
		/// The version is ignored and nothing is cached in this stub, unlike Unity, which keeps the
		/// downloaded data in its cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return task.IsCompleted; } }

		public override bool keepWaiting { get { return !task.IsCompleted; } }

		public string error { get { Wait(); return _error; } }

		public byte[] bytes { get { Wait(); return _bytes; } }

		public string text
		{
			get
			{
				Wait();
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}

		// Images are not decoded: a blank texture.
		public Texture2D texture
		{
			get { Wait(); if (_texture == null) _texture = new Texture2D(2, 2); return _texture; }
		}

		/// <summary>
		/// Disposing does nothing in this stub, while Unity's Dispose aborts a request that is
		/// still running.
		/// </summary>
		public void Dispose() { }

		// Unity blocks on the result when it is read before the request is done.
		void Wait() { try { task.Wait(); } catch (AggregateException) { } }

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = url.Substring(7);
					if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
					else _error = "Couldn't open file " + path;
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (req.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
						if (req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false))
				{
					_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					int code = (int)res.StatusCode;
					if (code < 200 || code > 299) _error = code + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is HttpRequestException || e is TaskCanceledException ? "Cannot connect to destination host" : e.Message;
			}
		}
	}
}
