// Stand-in for Unity's WWW and WWWForm: real HTTP requests, waited on by coroutines (yield return www).
// UrlMap sends a URL prefix to another address (the host sets it from its --url-map option).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(_fields).ReadAsByteArrayAsync().Result; } }
	}

	public class WWW : IDisposable
	{
		/// <summary>URL prefix → the prefix that replaces it.</summary>
		public static readonly Dictionary<string, string> UrlMap = new Dictionary<string, string>();
		static readonly HttpClient _Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task _task;
		bool _disposed;
		byte[] _bytes;

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return _task.IsCompleted; } }
		public string text { get { return _bytes == null ? "" : Encoding.UTF8.GetString(_bytes); } }
		public byte[] bytes { get { return _bytes ?? new byte[0]; } }

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } }) { }
		public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } }) { }

		WWW(string url, HttpContent content)
		{
			this.url = url;
			foreach (var map in UrlMap.Where(m => url.StartsWith(m.Key))) {
				url = map.Value + url.Substring(map.Key.Length);
				break;
			}
			_task = Send(url, content);
			_task.Wait(TimeSpan.FromSeconds(2)); // A local server answers within the frame, so runs repeat
		}

		async Task Send(string target, HttpContent content)
		{
			try {
				HttpResponseMessage response = content == null ? await _Client.GetAsync(target) : await _Client.PostAsync(target, content);
				_bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public void Dispose()
		{
			_disposed = true;
		}
	}
}
